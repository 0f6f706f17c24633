/*
 * Base fly object holding the canvas group, text label and speed shared by its subclasses; its own
 * FlyTo moves nothing and returns 0.
 */
using Match3Engine;
using UnityEngine;
using TMPro;

public class FlyAnimationWithTextObject : FlyAnimation
{
    [SerializeField]
    protected CanvasGroup canvasGroup;

    [SerializeField]
    protected TMP_Text text;

    [SerializeField]
    protected float speed;

    public CanvasGroup CanvasGroup => canvasGroup;

    public TMP_Text Text => text;

    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    /// <summary>
    /// Callers destroy the object after the returned time, so with 0 it is destroyed without having
    /// moved.
    /// </summary>
    public override float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1)
    {
        return 0f;
    }
}
