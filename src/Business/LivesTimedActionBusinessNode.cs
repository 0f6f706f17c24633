/*
 * Asset type, creatable from the editor's Business menu, that builds a LivesTimedActionBusiness
 * from the timed and shared fields plus storeIcon. The item shares this node's upgrades list
 * object.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/LivesTimedAction")]
    public class LivesTimedActionBusinessNode : TimedActionBusinessNode
    {
        public override BusinessItem GetBuilding()
        {
            var result = new LivesTimedActionBusiness();
            result.Init(businessName, time, maxLvl, price, buildType, state, currencyType, type, storeIcon);
            result.upgrades = upgrades;
            return result;
        }
    }
}
