/*
 * Daily business that pays soft currency. Each successful GetIncome adds income[CurrentLevel] of
 * incomeCurrencyType, reports the movement to analytics and uses up one of the day's maxCount
 * uses. Both Action and CloudAction pay through GetIncome and then run the base Action.
 */
#pragma warning disable 2649, 0649
using static App;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/DailyCurrencyBusiness")]
    public class DailyCurrencyBusiness : DailyBusinessItem
    {
        public SoftCurrencyType incomeCurrencyType;

        /// <summary>
        /// Indexed by CurrentLevel, so it needs one entry for each level the business can reach.
        /// </summary>
        public int[] income;

        public override void Action()
        {
            GetIncome();
            base.Action();
        }

        public void GetIncome()
        {
            if (Ready())
            {
                activeCloud = false;
                GameController.Instance.AddCurrency(income[CurrentLevel], incomeCurrencyType);
                var productIdAndName = AnalyticsConstants.GetProductByCurrency(incomeCurrencyType);

                    // product_balance is read after AddCurrency, so the reported balance already
                    // includes this payout.
                    AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct
                    {
                        productId = productIdAndName.Key,
                        productName = productIdAndName.Value,
                        movement_source_type_id = (int)AnalyticsConstants.MovementSourceType.ReceivedFromGame,
                        product_action_id = (int)AnalyticsConstants.ProductActionType.Reward,
                        amount = income[CurrentLevel],
                        movement_source_id = "Location",
                        action= AnalyticsConstants.ProductMovementAction.Received,
                        triggerId = id,
                        triggerSourceId= "business",
                        product_balance = GameController.Instance.GetCurrency(incomeCurrencyType),
                    }));
               
                // With maxCount 3, the fourth call on the same day finds Ready false and pays
                // nothing.
                Counter++;
            }
        }

        public override string GetCloudInfo()
        {
            // Ready can reset Counter on a new day, so this text getter can change state too.
            if (Ready())
            {
                return income[CurrentLevel].ToString();
            }
            return Language.Get("AdsBanner.NotReady", "Business");
        }

        public override void CloudAction()
        {
            GetIncome();
            // Like Action, this ends with base.Action after paying.
            base.Action();
        }
    }
}
