namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Three-way comparison result; there is no combined greater-or-equal value.
    /// </summary>
    public enum CompareType
    {
        Greater,
        Equal,
        Less
    }
}
