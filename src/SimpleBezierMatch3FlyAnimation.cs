/*
 * Flies the object along a curve while scaling it. The overloads with one or two control points
 * store the duration and fill m_Path through SimpleBezierPath from the current position to the
 * target. They then call the three-argument FlyTo, which plays a DOTween sequence joining a
 * Catmull-Rom path move eased by m_flyCurve and a scale tween, and returns its length.
 */
using DG.Tweening;
using Match3Engine;
using UnityEngine;

public class SimpleBezierMatch3FlyAnimation : FlyAnimation
{
    [SerializeField]
    private float m_flyDuration;

    [SerializeField]
    private AnimationCurve m_flyCurve;

    /// <summary>
    /// The path is filled through ref, starting from the object's position when the fly begins.
    /// </summary>
    [SerializeField]
    private Vector3[] m_Path = new Vector3[100];

    public virtual float FlyTo(Vector3 targetPosition, Vector3 p1, Vector3 scale, float duration, float timeScale = 1f)
    {
        m_flyDuration = duration;
        SimpleBezierPath.GetPath(transform.position, p1, targetPosition, ref m_Path);
        return FlyTo(targetPosition, scale, timeScale);
    }

    public virtual float FlyTo(Vector3 targetPosition, Vector3 p1, Vector3 p2, Vector3 scale, float duration, float timeScale = 1f)
    {
        m_flyDuration = duration;
        SimpleBezierPath.GetPath(transform.position, p1, p2, targetPosition, ref m_Path);
        return FlyTo(targetPosition, scale, timeScale);
    }

    /// <summary>
    /// Called on its own, this replays whatever path and duration the last overload stored.
    /// </summary>
    public override float FlyTo(Vector3 targetPosition, Vector3 scale, float timeScale = 1f)
    {
        var simpleBezierMove = transform.DOPath(m_Path, m_flyDuration, PathType.CatmullRom).SetEase(m_flyCurve);
        var simpleBezierScale = transform.DOScale(scale, m_flyDuration);
        var sequence = DOTween.Sequence().Join(simpleBezierMove).Join(simpleBezierScale);
        // Both tweens share m_flyDuration, so the returned length equals that duration.
        return sequence.Duration();
    }
}
