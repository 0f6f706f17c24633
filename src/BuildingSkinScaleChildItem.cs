/*
 * Scales a group of children by tweening a shared clock and handing each step's time and delta to
 * every ChildScaleItem. OnComplete snaps them to end scale and applies the requested state.
 */
using BuildingChildItems;
using DG.Tweening;
using UnityEngine;

public class BuildingSkinScaleChildItem : BuildingSkinChildItem
{
    public float duration;
    public float delay;
    public Ease ease = Ease.Linear;

    private float time;
    public ChildScaleItem[] childItems;

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        _value = value;
        childCount = childItems.Length;
        if (_value)
        {
            time = 0;
            this.gameObject.SetActive(true);
            // Unlike movement, showing always resets children to their start scale before the
            // clock starts.
            SetChildsStartScale();
            // The clock goes from 0 to duration over duration seconds, so time equals the eased
            // elapsed seconds, e.g. 0.5 at mid-way for a linear 1-second tween.
            tween = DOTween.To(
                () => time, x =>
                    {
                        var chTime = time;
                        time = x;
                        OnTimeChange(time - chTime);
                    }, duration, duration
                )
                .SetEase(ease);

            tween.OnComplete(OnComplete);
            tween.Play();
        }
        else
        {
            // Hiding resets and deactivates the children at once, with no tween or OnComplete.
            // This object's active state is left unchanged.
            SetChildsStartScale();
            SetChildsActive(false);
        }
    }

    public override void OnComplete()
    {
        this.gameObject.SetActive(_value);
        SetChildsEndScale();
    }

    private void OnTimeChange(float deltaTime)
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildScaleItem child = childItems[i];
            child.Scale(time, deltaTime, true);
        }
    }

    private void SetChildsStartScale()
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildScaleItem child = childItems[i];
            child.SetStartScale();
        }
    }

    private void SetChildsEndScale()
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildScaleItem child = childItems[i];
            child.SetEndScale();
        }
    }

    private void SetChildsActive(bool state)
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildScaleItem child = childItems[i];
            child.SetActive(state);
        }
    }
}
