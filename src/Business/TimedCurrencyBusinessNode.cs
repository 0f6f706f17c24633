/*
 * Asset type, creatable from the editor's Business menu, that builds a TimedCurrencyBusiness from
 * an income array, the inherited time array, the shared fields and the income currency. The built
 * item holds this node's upgrades list object itself, so changes made through either one are seen
 * by both.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
    
    [CreateAssetMenu(menuName = "Business/TimedCurrency")]
    public class TimedCurrencyBusinessNode : TimedBusinessNode
    {
        public SoftCurrencyType incomeCurrencyType;
        public int[] income;
        public override BusinessItem GetBuilding()
        {
            var result = new TimedCurrencyBusiness();
            result.Init(businessName, income, time, maxLvl, price, buildType, state, currencyType, incomeCurrencyType, type);
            result.upgrades = upgrades;
            return result;
        }
    }
}
