/*
 * Timed business that pays income[CurrentLevel] of soft currency once its timer has run out.
 * GetIncome animates the game window's currency label from the old balance to the new one, adds
 * the currency, reports the movement to analytics and restarts the timer. Action and CloudAction
 * both pay through GetIncome. GetStoreText always shows the level's income, and GetCloudInfo shows
 * it only when ready.
 */
#pragma warning disable 2649, 0649, 0618
using static App;
using System;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/TimedCurrencyBusiness")]
    public class TimedCurrencyBusiness : TimedBusinessItem
    {
        public SoftCurrencyType incomeCurrencyType;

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
                UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                UICurrencyController currencyController = window.currencyController;

                // The balance is read before AddCurrency, so the tween starts from the balance
                // before this payout.
                int oldValue = GameController.Instance.GetCurrency(incomeCurrencyType);
                int incomeCurrencyValue = income[CurrentLevel];

                // The animation length grows with the amount: 100 units tween over 5 seconds.
                float delay = income[CurrentLevel] * 0.05f;
                UICurrencyItem item = currencyController.GetCurrencyItem(incomeCurrencyType);
                // The tween changes only the label text; the real balance changes at AddCurrency
                // below.
                DG.Tweening.Tweener tween = DG.Tweening.DOTween.To(() => oldValue, (x) =>
                {
                    item.SetText(x.ToString());
                }, oldValue + incomeCurrencyValue, delay);


                GameController.Instance.AddCurrency(incomeCurrencyValue, incomeCurrencyType);

                var productIdAndName = AnalyticsConstants.GetProductByCurrency(incomeCurrencyType);

                // product_balance is read after AddCurrency, so the report includes the new
                // income.
                AnalyticsController.Instance.Call<IProductHandler>(x=> x.ProductMovements(new DTOProduct
                {
                    productId = productIdAndName.Key,
                    productName = productIdAndName.Value,
                    movement_source_type_id = (int)AnalyticsConstants.MovementSourceType.ReceivedFromGame,
                    product_action_id = (int)AnalyticsConstants.ProductActionType.Reward,
                    amount = incomeCurrencyValue,
                    movement_source_id = "Location",
                    action = AnalyticsConstants.ProductMovementAction.Received,
                    triggerId = id,
                    triggerSourceId = "business",
                    product_balance = GameController.Instance.GetCurrency(incomeCurrencyType),
                }));

                // Restarting the timer means the next payout needs a full GetTime() to pass.
                StartTime = DateTimeUtils.GetCurrentTime();
                activeCloud = false;
            }
        }

        public override string GetStoreText()
        {
            // Unlike GetCloudInfo, this ignores readiness and always shows the current level's
            // income.
            return income[CurrentLevel].ToString();
        }

        public override string GetCloudInfo()
        {
            if (Ready())
            {
                return income[CurrentLevel].ToString();
            }
            return Language.Get("AdsBanner.NotReady", "Business");
        }

        public override void CloudAction()
        {
            GetIncome();
            base.CloudAction();
        }
    }
}
