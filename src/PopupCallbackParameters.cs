/// <summary>
/// What a popup hands to its callback when it closes: how it was closed and an optional payload
/// (for example the text a player typed). The default value reads as PopupCallbackType.None.
/// </summary>
public struct PopupCallbackParameters
{
    public PopupCallbackType CallbackType;
    public object CustomData;
}
