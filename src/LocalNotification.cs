/// <summary>
/// Plain data for ScheduleLocalNotification: title, text, and the integer time to fire at.
/// </summary>
public class LocalNotification 
{
    public string notificationTitle;
    public string notificationText;
    public int scheduledTime;
}
