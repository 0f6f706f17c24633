/*
 * Fades the clip set by the base setter in and out as its renderer enters and leaves view. Set
 * stores the source's volume as the fade-in target and mutes the source. Fades do nothing until
 * Set has succeeded.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Audio
{
	public class SceneLoopAudioClipSetter : AudioClipSetter
	{
		public bool byVisibility = true;
		public float fadeDuration;
		protected bool setted;
		protected float sourceVolume;
		protected Tween currentTween;
		public override bool Set()
		{
			this.setted = base.Set();
			// Captured and muted even when base.Set fails, so the source stays silent either way.
			this.sourceVolume = this.audioSource.volume;
			this.audioSource.volume = 0f;
			return this.setted;
		}
		public void DoFade(float endValue, float duration)
		{
			if (this.setted)
			{
				if (this.currentTween != null && !this.currentTween.IsComplete())
				{
					this.currentTween.Kill(false);
				}
				this.currentTween = this.audioSource.DOFade(endValue, duration);
			}
		}
		public void FadeOut()
		{
			this.DoFade(0f, this.fadeDuration);
		}
		public void FadeIn()
		{
			this.DoFade(this.sourceVolume, this.fadeDuration);
		}
		private void OnBecameVisible()
		{
			if (this.byVisibility)
			{
				this.FadeIn();
			}
		}
		private void OnBecameInvisible()
		{
			if (this.byVisibility)
			{
				this.FadeOut();
			}
		}
	}
}
