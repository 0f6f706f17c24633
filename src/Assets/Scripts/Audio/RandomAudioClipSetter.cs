/*
 * Picks a random clip from a configured list, loads it through the audio manager's asset-bundle
 * lookup, and keeps swapping clips on a timer while a coroutine runs. Set must run first: it saves
 * the source's volume, mutes the source and arms the timer, and later fades tween between zero and
 * that saved volume. With byVisibility on, the timer coroutine starts and stops as the renderer
 * enters and leaves view. Otherwise Set starts the coroutine once and it runs for the object's
 * life.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Audio
{
	public class RandomAudioClipSetter : AudioMixerGroupSetter
	{
	    public List<AudioClipStruct> audioClips;
		public bool byVisibility = true;
		public float clipChangeTime;
		public float fadeDuration;
		protected bool setted;
		protected float sourceVolume;
		protected Tween currentTween;
		protected float nextChangeTime;
		protected Coroutine checkRoutine;
		/// <summary>
		/// Volume scale of the clip now assigned. Starting at 1 lets the first clip's scale be
		/// applied to an unscaled volume.
		/// </summary>
		protected float clipVolumeScale = 1f;
		public override bool Set()
		{
			bool result;
			if (!base.Set())
			{
				result = false;
			}
			else
			{
				if (this.audioClips.Count == 0)
				{
					result = false;
				}
				else
				{
					this.sourceVolume = this.audioSource.volume;
					// Muted so playback starts silent; FadeIn later raises it back to
					// sourceVolume.
					this.audioSource.volume = 0f;
					bool clipSet = this.SetRandomClip();
					if (clipSet && this.audioSource.playOnAwake)
					{
						this.audioSource.Play();
					}
					this.setted = clipSet;
					this.nextChangeTime = Time.time + this.clipChangeTime;
					if (!this.byVisibility)
					{
						this.checkRoutine = base.StartCoroutine(this.CkeckRoutine());
					}
					result = clipSet;
				}
			}
			return result;
		}
		/// <summary>
		/// Polls once per frame. When the deadline passes, it swaps the clip, moves the deadline
		/// clipChangeTime ahead and restarts playback.
		/// </summary>
		public IEnumerator CkeckRoutine()
		{
			while (true)
			{
				if (Time.time > this.nextChangeTime)
				{
					this.SetRandomClip();
					this.nextChangeTime = Time.time + this.clipChangeTime;
					this.audioSource.Play();
				}
				yield return true;
			}
		}
		protected bool SetRandomClip()
		{
			bool result;
			if (this.audioClips.Count == 0)
			{
				result = false;
			}
			else
			{
				int index = UnityEngine.Random.Range(0, this.audioClips.Count);
                var clipInfo = audioClips[index];
				AssetBundleAudioClip assetBundleAudioClip = MonoSingleton<AudioManager>.Instance.GetAssetBundleAudioClip(clipInfo.containerName, clipInfo.clipName);
				this.audioSource.clip = assetBundleAudioClip.GetSource();
				float scale = assetBundleAudioClip.volumeScale;
				if (this.clipVolumeScale != 0f)
				{
					// Divides out the previous clip's scale and applies the new one: volume 0.5
					// with old scale 0.5 and new scale 0.8 gives 0.5 / 0.5 * 0.8 = 0.8. An old
					// scale of zero skips the step to avoid dividing by zero, which leaves the
					// volume unchanged.
					this.audioSource.volume = this.audioSource.volume / this.clipVolumeScale * scale;
				}
				this.clipVolumeScale = scale;
				result = true;
			}
			return result;
		}
		public void DoFade(float endValue, float duration)
		{
			if (this.setted)
			{
				// A running fade is killed first so that two tweens never drive the same volume at
				// once.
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
		protected void OnBecameVisible()
		{
			if (this.byVisibility)
			{
				// A zero deadline makes the coroutine swap to a fresh clip on its first frame.
				this.nextChangeTime = 0f;
				this.checkRoutine = base.StartCoroutine(this.CkeckRoutine());
				this.FadeIn();
			}
		}
		protected void OnBecameInvisible()
		{
			if (this.byVisibility)
			{
				if (this.checkRoutine != null)
				{
					base.StopCoroutine(this.checkRoutine);
				}
				this.FadeOut();
			}
		}
	}
}
