/// <summary>
/// Game event payload carrying a mail identifier string.
/// </summary>
public class MailEventArgs : GameEventArgs
{
    public string MailId { get; set; }
}
