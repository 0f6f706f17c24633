namespace Assets.Scripts.Quests
{
    /// <summary>
    /// The kind of price a quest asks; NONE is the ordinary price in currencies.
    /// </summary>
    public enum PriceType
    {
        NONE
    }
}
