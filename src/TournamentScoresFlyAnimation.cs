/*
 * Score fly object with a small random nudge followed by a curved flight. First comes a short
 * OutCirc move along Vector3.up passed through Utils.Rotate2DVec with a random angle. Then
 * separate X and Y moves, each shaped by its own curve, run while the label's maximum font size
 * eases toward endFontSize. All tweens sit in one DOTween sequence whose total length is returned.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;

public class TournamentScoresFlyAnimation : FlyAnimationWithTextObject
{
    [SerializeField]
    protected float punchDuration;

    [SerializeField]
    protected AnimationCurve _flyXCurve;

    [SerializeField]
    protected AnimationCurve _flyYCurve;

    [SerializeField]
    protected float fontSizeDelay;

    [SerializeField]
    protected float endFontSize;

    public float EndFontSize
    {
        get { return endFontSize; }
        set { endFontSize = value; }
    }

    public override float FlyTo(Vector3 targetPosition, Vector3 scale, float timeScale = 1)
    {
        // Random.Range with ints excludes the upper bound, so the angle argument is an integer
        // from -20 to 19.
        Vector3 offset = Utils.Rotate2DVec(Vector3.up, UnityEngine.Random.Range(-20, 20));
        var tween0 = transform.DOMove(transform.position + offset, punchDuration).SetEase(Ease.OutCirc);
        // Measured from the position before the nudge: distance over speed times a random 0.8–1
        // factor.
        float duration = Vector3.Distance(transform.position, targetPosition) / speed *
            UnityEngine.Random.Range(0.8f, 1f);

        var tween = transform.DOMoveX(targetPosition.x, duration).SetEase(_flyXCurve);
        var tween2 = transform.DOMoveY(targetPosition.y, duration).SetEase(_flyYCurve);

        float prevValue = text.fontSize;

        // prevValue carries the running value between getter and setter; it starts from fontSize,
        // but the setter writes fontSizeMax.
        var fontSizeTween = DOTween.To(() => prevValue, x =>
        {
            prevValue = x;
            text.fontSizeMax = prevValue;
        }, endFontSize, duration - fontSizeDelay).SetDelay(fontSizeDelay);

        // The nudge plays first, then the X move, Y move and font tween start together. The font
        // tween's delay plus its shortened length ends with the flight. With punchDuration 0.3 and
        // a 1.5-second flight, the returned total is 1.8 seconds.
        var sequence = DOTween.Sequence();
        sequence.Append(tween0);
        sequence.Append(tween);
        sequence.Join(tween2);
        sequence.Join(fontSizeTween);
        return sequence.Duration(true);
    }
}
