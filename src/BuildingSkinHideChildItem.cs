/*
 * Fades every child SpriteRenderer together by tweening one shared colour after a delay. The
 * object stays active during the fade, and OnComplete then applies the state held in _value.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BuildingSkinHideChildItem : BuildingSkinChildItem
{
    [Serializable]
    public enum Visible
    {
        notVisible,
        visible
    }

    public bool dependentWithState;
    /// <summary>
    /// Target alpha as an integer, notVisible 0 and visible 1, used unless dependentWithState is
    /// set.
    /// </summary>
    public Visible alpha;

    [NonSerialized]
    private SpriteRenderer[] renderers = null;
    /// <summary>
    /// Collected on first use, inactive children included. It is not serialized, so it is rebuilt
    /// after load, and children added later are missed.
    /// </summary>
    public SpriteRenderer[] Renderers
    {
        get
        {
            if (renderers == null)
            {
                renderers = this.transform.GetComponentsInChildren<SpriteRenderer>(true);
            }

            return renderers;
        }
    }

    public float duration = 1f;
    public float delayDuration = 1f;
    public Ease ease = Ease.Linear;

    [SerializeField]
    private Color color = Color.white;

    public Color Color
    {
        get { return color; }
        set
        {
            if (value != color)
            {
                color = value;
                OnColorChange();
            }
        }
    }


    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        _value = value;
        this.gameObject.SetActive(true);
        int alpha = (int)this.alpha;
        if (dependentWithState)
        {
            alpha = value ? 1 : 0;
            // Showing starts from transparent white and fades to alpha 1. Hiding starts from
            // opaque white and fades to 0.
            Color = value ? new Color(1, 1, 1, 0) : Color.white;
        }
        // Pushes the start colour even when the setter skipped an unchanged value.
        OnColorChange();

        tween = DOTween.ToAlpha(() => Color, x => Color = x, alpha, duration)
        .SetEase(ease)
        .SetDelay(delayDuration);
        tween.OnComplete(OnComplete);
        tween.Play();
    }

    private void OnColorChange()
    {
        for (int i = 0; i < Renderers.Length; i++)
        {
            Renderers[i].color = color;
        }
    }


    public override void OnComplete()
    {
        this.gameObject.SetActive(_value);
    }
}
