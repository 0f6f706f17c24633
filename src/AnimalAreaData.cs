using Assets.Scripts.Quests;

/// <summary>
/// An animal area of the journal: its key and the quests done in it.
/// </summary>
public class AnimalAreaData
{
    public string key;
    public AnimalAreaPack questPack;

    /// <summary>
    /// Pays an amount for the area from the player's coins; false when there are not enough.
    /// </summary>
    public bool TrySubstractCoins(int amount)
    {
        return MonoSingleton<GameController>.Instance.TrySubstractCurrency(amount, SoftCurrencyType.Coins);
    }
}
