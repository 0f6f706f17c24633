/// <summary>
/// Contract exposing a settable flag for whether the object opens automatically.
/// </summary>
public interface IIsAutoOpen
{
    bool IsAutoOpen { get; set; }
}
