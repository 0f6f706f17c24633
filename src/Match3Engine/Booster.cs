namespace Match3Engine
{
    /// <summary>
    /// Collect ids of board items that are hit down rather than matched. A wooden block (Block,
    /// BlockChip, BlockAbility) is collected as id 27.
    /// </summary>
    public enum Booster
    {
        Block = 27
    }
}
