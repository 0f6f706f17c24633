/// <summary>
/// Lets a gift expose which booster type it grants.
/// </summary>
public interface IBoosterGift
{
    BoosterType ValueType { get; }
}
