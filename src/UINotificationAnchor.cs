/*
 * Pairs an anchor value with the parent transform for notifications and an optional show/hide
 * animation.
 */
using UnityEngine;

public class UINotificationAnchor : MonoBehaviour
{
    public NotificationAnchor anchor;
    public RectTransform root;
    public UIElementBaseAnimation anchorAnimation;
}
