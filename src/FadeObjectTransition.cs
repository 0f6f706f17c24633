/*
 * Fades a renderer in or out for start and destroy transitions. The base class stores the finish
 * callback. Show saves the material's shader, swaps in the shader found by shaderName, and tweens
 * white colour alpha with DOTween over duration. On completion the saved shader is restored and
 * the callbacks are fired.
 */
using UnityEngine;
using DG.Tweening;

public class FadeObjectTransition : ObjectTransition
{
    public float duration = 1f;

    public string shaderName;

    public Renderer meshRenderer;

    protected Shader m_SavedShader;

    public override void AnimateStart(System.Action callback)
    {
        base.AnimateStart(callback);

        Show(1);
    }

    public override void AnimateDestroy(System.Action callback)
    {
        base.AnimateDestroy(callback);

        Show(0);
    }

    protected virtual void Show(int value)
    {
        // Reading Renderer.material gives this renderer its own material copy, so the fade does
        // not affect other objects.
        m_SavedShader = meshRenderer.material.shader;
        meshRenderer.material.shader = Shader.Find(shaderName);
        Color col = Color.white;
        // Alpha starts at the opposite end: Show(1) fades from 0 to 1 and Show(0) fades from 1 to
        // 0.
        col.a = 1 - value;
        meshRenderer.material.color = col;
        col.a = value;
        meshRenderer.material.DOColor(col, duration).OnComplete(OnComplete);
    }

    protected void OnComplete()
    {
        meshRenderer.material.shader = m_SavedShader;
        
        // Both callbacks are invoked once and cleared, so a stored callback from an earlier
        // transition does not fire again.
        var startFinish = m_OnAnimateStartFinish;
        var destroyFinish = m_OnAnimateDestroyFinish;
        m_OnAnimateStartFinish = null;
        m_OnAnimateDestroyFinish = null;
        EventHelper.SafeCall(startFinish);
        EventHelper.SafeCall(destroyFinish);
    }
}
