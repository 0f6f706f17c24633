/*
 * Asset node that builds the ads variant of a timed-action business, passing the same inherited
 * settings and upgrades as the base timed-action node.
 */
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/AdsTimedAction")]
    public class AdsTimedActionBusinessNode : TimedActionBusinessNode
    {
        public override BusinessItem GetBuilding()
        {
            var tabusiness = new AdsTimedActionBusiness();
            tabusiness.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type, storeIcon);
            tabusiness.upgrades = this.upgrades;
            return tabusiness;
        }
    }
}
