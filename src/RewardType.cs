/// <summary>
/// Reward kinds with explicit ints: coins, boosters and lives run from 0 to 11, and Cutscene is set
/// apart at 100.
/// </summary>
public enum RewardType
{
    Coins = 0,
    BoosterHammer = 1,
    BoosterTwoBombs = 2,
    BoosterLightning = 3,
    BoosterDynamiteAndLightning = 4,
    LivesRefill = 5,
    OneLiveRefill = 6,
    RandomCoins = 7,
    Lives = 8,
    UnlimitedLives = 9,
    BoosterCrossRocket = 10,
    BoosterGlove = 11,
    Cutscene = 100,
}
