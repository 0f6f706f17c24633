/*
 * Shows a short "BoomX" chain label at a world position, then destroys it. It scales in while
 * fading in over 0.1 s, holds for 0.5 s, then shrinks to 0.9 while fading out over 0.2 s, about
 * 0.8 s in all.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIExplosionChainPopupTween : UIElementBaseAnimation
{
    /// <summary>
    /// Its z is set to 0 on each show, so the label stays on the UI plane.
    /// </summary>
    public Vector3 pos;
    /// <summary>
    /// Picks both the text key and the index into scales, so scales needs at least length + 1
    /// entries.
    /// </summary>
    public int length;
    public float[] scales;
    public TMP_ColorGradient[] colors;
    /// <summary>
    /// Set by ShowElement and never cleared; the object is destroyed at the end of its animation.
    /// </summary>
    private bool _animate = false;
    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        _animate = true;
        var textField = GetComponentInChildren<TMP_Text>();
        textField.text = Language.Get($"BoomX{length}", "Match3");
        var textColor = textField.color;
        pos.z = 0;
        // colors must hold at least one preset for this index to be valid.
        var colorIndex = Random.Range(0, colors.Length);
        textField.colorGradientPreset = colors[colorIndex];
        // The original colour is saved above so the fade-in can return to it from clear.
        textField.color = Color.clear;
        transform.position = pos;
        transform.localScale = Vector3.one * 0.5f;
        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(scales[length], 0.1f));
        sequence.Join(textField.DOColor(textColor, 0.1f));
        sequence.AppendInterval(0.5f);
        sequence.Append(transform.DOScale(0.9f, 0.2f));
        sequence.Join(textField.DOColor(Color.clear, 0.2f));
        sequence.AppendCallback(() => { Destroy(gameObject); });
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        Destroy(gameObject);
    }

    public override bool IsAnimationPlaying()
    {
        return _animate;
    }
}
