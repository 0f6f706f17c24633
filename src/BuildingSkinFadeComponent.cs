/*
 * Shows at once with full white colour, or fades every listed sprite to transparent before
 * deactivating. _value carries the requested state to OnComplete.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinFadeComponent : BuildingSkinComponent
{
    public GameObject[] renderers;
    public float duration = 0.5f;
    public Ease ease = Ease.Linear;

    /// <summary>
    /// Requested visibility. OnComplete applies it to the GameObject, so it must be set before any
    /// tween starts.
    /// </summary>
    bool _value = false;

    public override void ForceSetSkin(bool value)
    {
        _value = value;
        base.ForceSetSkin (value);
    }

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        _value = value;
        if (value)
        {
            for (int i = 0; i < renderers.Length; i++)
                renderers[i].GetComponent<SpriteRenderer>().color = Color.white;
            OnComplete();
            return;
        }
        Color endValue = new Color(1, 1, 1, 0);
        for (int i = 0; i < renderers.Length; i++)
        {
            SpriteRenderer render = renderers[i].GetComponent<SpriteRenderer>();
            var to = DOTween.To(() => render.color, x => render.color = x, endValue, duration)
                .SetEase(ease);
            // Only the first tween calls back, since all share one duration and ease. With an
            // empty renderers array nothing calls OnComplete and the object stays active.
            if (i == 0)
                to.OnComplete (OnComplete);
            to.Play();
        }
    }

    public override void OnComplete()
    {
        gameObject.SetActive(_value);
    }

    [ContextMenu("FindAllSpriteRenderers")]
    protected void FindAllSpriteRenderers()
    {

    }
}
