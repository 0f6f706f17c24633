/*
 * Fades a UIImageMaskController's opacity from startOpacity to endOpacity with a DOTween tween,
 * optionally on Start, and forwards the tween's start, per-update and completion callbacks to the
 * matching UnityEvents.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class DOImageMaskOpacityTween : MonoBehaviour 
{
	public UIImageMaskController mask;

	public bool autoPlay;
	public float delay;
	public float duration;
	public Ease ease = Ease.Linear;
	public float startOpacity;
	public float endOpacity = 1;

	public UnityEvent onStart;
	public UnityEvent onEnd;
	public UnityEvent onUpdate;

	private void Start()
	{
		if(autoPlay)
		{
			Play();
		}
	}

	public void Play()
	{
		// Opacity is reset and applied before the tween, so each Play restarts from startOpacity
		// rather than from the current value.
		mask.opacity = startOpacity;
		mask.ApplyParams();

		DG.Tweening.Core.TweenerCore<float,float,DG.Tweening.Plugins.Options.FloatOptions> tweenerCore = DOTween.To(() => mask.opacity, x => mask.opacity = x, endOpacity, duration);
		tweenerCore.SetDelay(delay);
		tweenerCore.SetEase(ease);
		tweenerCore.OnStart(() =>
		{
			EventHelper.SafeCall(onStart);
		});
		tweenerCore.OnUpdate(() =>
		{
			EventHelper.SafeCall(onUpdate);
		});
		tweenerCore.OnComplete(() =>
		{
			EventHelper.SafeCall(onEnd);
		});
		tweenerCore.Play();
	}

}
