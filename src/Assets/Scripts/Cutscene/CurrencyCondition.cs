
/*
 * Currency condition: Update reads the configured currency and compares it with amount using
 * compareType. A currency that GameController does not report counts as zero.
 */
namespace Assets.Scripts.Cutscene
{
    public enum SoftCurrencyType
    {
        Gem,
        Coin,
        Chocolate,
        Lives,
        MazeCoin,
        MazeHeart,
        TutorialBomb,
        All,
    }

    public class CurrencyCondition : ConditionNode
    {
        public global::SoftCurrencyType type;
        public int amount;
        public CompareType compareType;

        public override void Update()
        {
            // Example of the zero default: when the currency is absent, Less against an amount of
            // 5 gives true.
            int currency = 0;
            if (GameController.Instance.HasCurrency(type))
            {
                currency = GameController.Instance.GetCurrency(type);
            }                
            
            _state = compareType.Compare(currency, amount);
        }
    }
}
