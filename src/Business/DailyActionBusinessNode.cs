/*
 * Builds a DailyActionBusiness from this node's shared fields plus the daily maxCount, and gives
 * it this node's own upgrades list object rather than a copy.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    [NodeGroup("Daily")]
    public class DailyActionBusinessNode : DailyBusinessNode
    {
        public override BusinessItem GetBuilding()
        {
            var result = new DailyActionBusiness();
            result.Init(businessName, maxLvl, price, maxCount, buildType, state, currencyType, type);
            result.upgrades = upgrades;
            return result;
        }
    }
}
