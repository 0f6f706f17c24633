/// <summary>
/// The shape of the data part of a reply to a Facebook-authorized request.
/// </summary>
public enum GameServerResponseDataType
{
    JSONClass
}
