/// <summary>
/// Contract for objects that react when the active language is switched.
/// </summary>
public interface ILocalize
{
    void OnLanguageSwitch();
}
