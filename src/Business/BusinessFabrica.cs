/*
 * Creates an empty business item for a BusinessType. GetBusinessItem switches on the type and
 * delegates to one private creator per case, and each creator returns a new default-constructed
 * instance of the matching business class. No fields are set here, so the caller must initialize
 * the item before use.
 */
namespace Business
{
    public class BusinessFabrica
    {
        public enum BusinessType
        {
            TimedAction,
            TimedCurrency,
            DailyAction,
            DailyCurrency,
            AdsTimedAction
        }

        public BusinessItem GetBusinessItem(BusinessType type)
        {
            switch (type)
            {
                case BusinessType.DailyAction:
                    return GetNewDailyActionItem();
                case BusinessType.DailyCurrency:
                    return GetNewDailyCurrencyItem();
                case BusinessType.TimedAction:
                    return GetNewTimedActionItem();
                case BusinessType.TimedCurrency:
                    return GetNewTimedCurrecyItem();
                case BusinessType.AdsTimedAction:
                    return GetNewAdsTimedActionBusiness();
            }

            // Reached only when the value matches none of the five cases, such as an integer cast
            // to BusinessType, so callers must handle a null result.
            return null;
        }

        private TimedActionBusiness GetNewTimedActionItem()
        {
            return new TimedActionBusiness();
        }

        private TimedCurrencyBusiness GetNewTimedCurrecyItem()
        {
            return new TimedCurrencyBusiness();
        }

        private DailyActionBusiness GetNewDailyActionItem()
        {
            return new DailyActionBusiness();
        }

        private DailyCurrencyBusiness GetNewDailyCurrencyItem()
        {
            return new DailyCurrencyBusiness();
        }

        private AdsTimedActionBusiness GetNewAdsTimedActionBusiness()
        {
            return new AdsTimedActionBusiness();
        }
    }
}
