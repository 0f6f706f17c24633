/// <summary>
/// Anchor positions for notifications: left and right at bottom or middle, or center top.
/// </summary>
public enum NotificationAnchor
{
    LeftBottom,
    LeftMiddle,
    RightBottom,
    RightMiddle,
    CenterTop,
}
