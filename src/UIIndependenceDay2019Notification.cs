/// <summary>
/// Event notification that adds nothing to its base.
/// </summary>
public class UIIndependenceDay2019Notification : UIEventNotification
{

}
