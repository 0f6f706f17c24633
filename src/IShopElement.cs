/// <summary>
/// Shop element that exposes an amount and whether it is a pack.
/// </summary>
public interface IShopElement
{
    int Amount { get; }
    bool IsPack { get; }
}
