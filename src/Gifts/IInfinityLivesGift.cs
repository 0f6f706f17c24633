namespace Gifts
{
    /// <summary>
    /// Marks a gift of unlimited lives, whose Value is a duration in seconds rather than a count.
    /// </summary>
    public interface IInfinityLivesGift
    {
    }
}
