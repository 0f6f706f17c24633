/*
 * Moves a group of children along their own paths by tweening a shared clock and passing each
 * step's time and delta to every ChildMoveItem. OnComplete snaps them to their end positions and
 * applies the requested state.
 */
using BuildingChildItems;
using DG.Tweening;
using UnityEngine;

public class BuildingSkinMoveChildItem : BuildingSkinChildItem
{
    public float duration;
    public float delay;
    public Ease ease;
    public MovementType movementType;

    private float time;
    public ChildMoveItem[] childItems;

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        _value = value;
        // The loops use this cached count, so it is refreshed on every call.
        childCount = childItems.Length;
        if (_value)
        {
            time = 0;
            this.gameObject.SetActive(true);
            if (movementType == MovementType.fallFromSky)
            {
                SetChildsStartPosition();
            }
            // The clock runs from 0 to duration over duration seconds, so with Linear ease and
            // duration 2 it reads 1 halfway. Each update passes the difference from the previous
            // value, which an ease makes uneven.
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
            // Hiding is immediate: children go back to their start positions and are deactivated,
            // and no OnComplete runs.
            SetChildsStartPosition();
            SetChildsActive(false);
        }
    }

    public override void OnComplete()
    {
        this.gameObject.SetActive(_value);
        SetChildsEndPosition();
    }

    private void OnTimeChange(float deltaTime)
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildMoveItem child = childItems[i];
            child.Move(time, deltaTime, true);
        }
    }

    private void SetChildsStartPosition()
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildMoveItem child = childItems[i];
            child.SetStartPosition();
        }
    }

    private void SetChildsEndPosition()
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildMoveItem child = childItems[i];
            child.SetEndPosition();
        }
    }

    private void SetChildsActive(bool state)
    {
        for (int i = 0; i < childCount; i++)
        {
            ChildMoveItem child = childItems[i];
            child.SetActive(state);
        }
    }
}
