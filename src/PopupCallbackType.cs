/// <summary>
/// Popup result kinds, with None as the default zero value.
/// </summary>
public enum PopupCallbackType
{
    None,
    Accepted,
    Denied,
    Skip,
}
