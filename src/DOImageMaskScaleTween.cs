/*
 * Tweens a UIImageMaskController's scale between two sizes after rescaling them by the transform
 * scale of the main UI object's CanvasScaler. Start converts startScale, endScale and the mask's
 * slice once, applies the start scale, then optionally calls Play. Play tweens from the mask's
 * current scale to endScale and forwards callbacks to the UnityEvents, so its values are in
 * converted units only after Start has run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DOImageMaskScaleTween : MonoBehaviour 
{
	public UIImageMaskController mask;
	[SerializeField]
	private Vector2 startScale = Vector2.zero;
	[SerializeField]
	private Vector2 endScale = Vector2.zero;

	public bool autoPlay;
	public float delay;
	public float duration;
	public Ease ease = Ease.Linear;

	public UnityEvent onStart;
	public UnityEvent onEnd;
	public UnityEvent onUpdate;

	private static CanvasScaler scaler;

	public static CanvasScaler Scaler
	{
		get
		{
			// Unity's overloaded bool test also refetches the scaler if the cached one was
			// destroyed.
			if(!scaler)
			{
				scaler = MonoSingleton<UIMainController>.Instance.GetComponent<CanvasScaler>();
			}
			return scaler;
		}
	}

	private void Start()
	{
		startScale = GetConvertedScale(startScale);
		endScale = GetConvertedScale(endScale);
		mask.slice = GetConvertedScale(mask.slice);
		// Slice is truncated toward zero after conversion, e.g. 15 at a 0.5 scale becomes 7.5 and
		// then 7.
		mask.slice = new Vector2((int)mask.slice.x, (int)mask.slice.y);
		mask.scale = startScale;
		mask.ApplyParams();
		
		if(autoPlay)
		{
			Play();
		}

	}

	public void Play()
	{
		

		DG.Tweening.Core.TweenerCore<Vector2,Vector2,DG.Tweening.Plugins.Options.VectorOptions> tweenerCore = DOTween.To(() => mask.scale, x => mask.scale = x, endScale, duration);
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

	public static Vector2 GetConvertedScale(Vector2 originalScale)
	{
		originalScale = new Vector2(originalScale.x * Scaler.transform.localScale.x, originalScale.y * Scaler.transform.localScale.y);
		return originalScale;
	}
}
