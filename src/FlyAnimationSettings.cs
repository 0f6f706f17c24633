/*
 * Asset of tuning values for a punch, fly and hide animation: punch offset, scale and duration,
 * per-axis easing curves with a fly speed and end scale, then a hide duration and end scale.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/FlyAnimationSettings")]
public class FlyAnimationSettings : ScriptableObject
{
    public float punchDuration;
    public Vector3 punchScale = Vector3.zero;
    public Vector3 punchDirection = Vector3.zero;
    
    public AnimationCurve flyXCurve;
    public AnimationCurve flyYCurve;
    public AnimationCurve flyScaleCurve;
    public float flySpeed = 7;
    public Vector3 finishFlyScale = Vector3.one;

    public float hideDuration = 0.4f;
    public Vector3 finishHideScale = Vector3.one;
}
