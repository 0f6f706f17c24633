/// <summary>
/// Marks a product source whose product movements are tracked only while its action can still be
/// done (see Products.Product.Track), e.g. tournament scores outside a running tournament.
/// </summary>
public interface ITrackIfCanBeDone
{
}
