/// <summary>
/// Plain holder for old and new level and coin values plus the depositor flag.
/// </summary>
public class DTOUnsync
{
    public int levelIdOld;
    public int levelIdNew;
    public int coinsOld;
    public int coinsNew;
    public bool isDepositor;

    public DTOUnsync()
    {
    }
}
