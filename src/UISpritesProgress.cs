/*
 * Colors a row of graphics to show progress as a share of icons. Graphics below the filled count
 * get colorEnd and the rest get colorStart. When animation is allowed, only the newly filled icons
 * fade from start to end, one after another.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISpritesProgress : UIProgress
{
    public Graphic[] graphics;
    public bool _needAnimation;
    public float duration;
    public float delay;
    public float cascadeDelay;
    public Color colorStart;
    public Color colorEnd;

    [Header("Debug")]
    public int _maxValue;
    public int _needValue;
    public int _oldValue;

    public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
    {
        int iconsCount = graphics.Length;

        if (iconsCount == 0)
        {
            return;
        }

        // The ratio is clamped by Lerp, so values above maxValue fill every icon. For example,
        // with 5 icons and maxValue 10, needValue 6 fills 3 icons and oldValue 2 counts 1 as
        // already filled.
        int coloredSpritesLength =
            Mathf.RoundToInt(Mathf.Lerp(0f, iconsCount, (float)needValue / maxValue));

        int oldSpritesLength = Mathf.RoundToInt(Mathf.Lerp(0f, iconsCount, (float)oldValue / maxValue));

        for (int i = 0; i < coloredSpritesLength; i++)
        {
            // An icon animates only if the _needAnimation field and the parameter are both true
            // and the icon is newly filled. In the example above, icons 1 and 2 fade and icon 0 is
            // set directly.
            if (_needAnimation && needAnimation && i >= oldSpritesLength && oldSpritesLength < coloredSpritesLength)
            {
                graphics[i].color = colorStart;
                // Each later new icon waits one more cascadeDelay, so icon 1 starts after delay
                // and icon 2 after delay plus cascadeDelay.
                var cascadeShift = (i - oldSpritesLength) * cascadeDelay;
                Tweener tween = graphics[i].DOColor(colorEnd, duration).SetDelay(delay + cascadeShift);
                tween.Play();
            }
            else
            {
                graphics[i].color = colorEnd;
            }
        }

        for (int i = coloredSpritesLength; i < iconsCount; i++)
        {
            graphics[i].color = colorStart;
        }
    }

    [ContextMenu("Test")]
    public void Test()
    {
        // Runs the method from the inspector using the debug fields.
        SetData(_maxValue, _needValue, _oldValue, _needAnimation);
    }
}
