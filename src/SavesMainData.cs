/// <summary>
/// Minimal save snapshot that holds a level number and a coin count.
/// </summary>
public struct SavesMainData
{
    public int level;
    public int coins;
}
