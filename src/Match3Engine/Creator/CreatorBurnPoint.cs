namespace Match3Engine.Creator
{   
    /// <summary>
    /// Место сгорания элемента
    /// </summary>
    public class CreatorBurnPoint : CreatorItem
    {
    }
}
