/// <summary>
/// The boosters a player can own, buy and use. The values run from 0 without gaps: saved progress
/// keeps one counter per value (ProgressData.Boosters), indexed by (int)BoosterType.
/// </summary>
public enum BoosterType
{
    Lightning,
    Hammer,
    Bomb,
    Dynamite,
    Warhead,
    TwoBombs,
    DynamiteAndLightning,
    CrossRocket,
    Glove,
    OrangeLighting
}
