namespace Products
{
    /// <summary>
    /// Marks a product source whose count is a time in seconds (unlimited lives, boosters, events
    /// running for a while), shown as a time left rather than a number.
    /// </summary>
    public interface IInfinityTimer
    {
    }
}
