/*
 * Tweens Time.timeScale from its current value to timeScale over tweenDuration with the chosen
 * ease, finishing without waiting for the tween.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Scripts.Cutscene
{
	public class TimeScaleNode : ActionNode
	{
		public float timeScale = 1.0f;
		public float tweenDuration = 0.33f;
		public Ease ease = Ease.Linear;

		public override void Start()
		{
			base.Start();
			DOTween.To(x => { Time.timeScale = x; }, Time.timeScale, timeScale, tweenDuration).SetEase(ease);
			Finish();
		}
	}
}
