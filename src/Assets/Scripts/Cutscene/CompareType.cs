namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Comparison kind. GreaterOrEqual is used only by ActionConditionMatch3Level;
    /// CompareTypeUtility.Compare handles the three basic values.
    /// </summary>
    public enum CompareType
    {
        Greater,
        Equal,
        Less,
        GreaterOrEqual
    }
}
