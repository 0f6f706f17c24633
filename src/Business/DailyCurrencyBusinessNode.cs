/*
 * Builds a DailyCurrencyBusiness from the shared fields, maxCount, an income array and the
 * currency that income uses. The new item shares this node's upgrades list object.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    [NodeGroup("Daily")]
    public class DailyCurrencyBusinessNode : DailyBusinessNode
    {
        public SoftCurrencyType incomeCurrencyType;
        public int[] income;

        public override BusinessItem GetBuilding()
        {
            var result = new DailyCurrencyBusiness();
            result.Init(businessName, income, maxLvl, price, maxCount, buildType, state, currencyType, incomeCurrencyType, type);
            result.upgrades = upgrades;
            return result;
        }
    }
}
