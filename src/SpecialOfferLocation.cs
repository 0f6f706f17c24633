/// <summary>
/// Places where a special offer can appear, as bit values; the combined members are bitwise ORs of
/// single places.
/// </summary>
public enum SpecialOfferLocation
{
    None = 0,
    Default = 4,
    Game = 8,
    Bank = 16,
    NoLives = 32,
    BankBoosters = 64,
    BankPack = 128,
    OutOfMoves = 256,
    TryAgain = 512,
    GameNotification = 1024,
    /// <summary>
    /// 36 = Default 4 | NoLives 32.
    /// </summary>
    DefaultOrNoLives = 36,
    /// <summary>
    /// 160 = NoLives 32 | BankPack 128.
    /// </summary>
    BankPackOrNoLives = 160,
    /// <summary>
    /// 212 = Default 4 | Bank 16 | BankBoosters 64 | BankPack 128.
    /// </summary>
    AnyBank = 212,
    /// <summary>
    /// -1 has every bit set, so it contains every place.
    /// </summary>
    All = -1,
}
