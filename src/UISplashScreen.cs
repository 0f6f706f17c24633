/*
 * Plays a list of image splashes one after another when the component starts, then raises Final.
 * Each splash fires OnStart, fades its image in, fires OnShow, fades it out and fires OnEnd. Fade
 * durations can be replaced per platform, and a non-positive duration skips that fade while its
 * events still fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISplashScreen : MonoBehaviour {
	[Serializable]
	public class UISplash
	{
		public Image image;
		public float fadeInDuration;
		public float fadeOutDuration;

		public OvveridePlatformTime[] ovverideTimes;

		[Serializable]
		public struct OvveridePlatformTime
		{
			public RuntimePlatform platform;
			public float fadeInDuration;
			public float fadeOutDuration;

			/// <summary>
			/// Overwrites both durations only when this entry's platform matches; otherwise the
			/// passed values are left untouched.
			/// </summary>
			public void ConvertInTime(ref float inTime, ref float outTime, RuntimePlatform currentPlatform)
			{
				if (currentPlatform == platform)
				{
					inTime = fadeInDuration;
					outTime = fadeOutDuration;
				}
			}
		}

		public UnityEvent OnStart;
		public UnityEvent OnShow;
		public UnityEvent OnEnd;
		
		public IEnumerator Show ()
		{			
			EventHelper.SafeCall(OnStart);

			float fadeIn = fadeInDuration;
			float fadeOut = fadeOutDuration;

			// All entries are applied in order, so if several match the current platform the last
			// one wins.
			for (int i = 0; i < ovverideTimes.Length; i++)
			{
				ovverideTimes[i].ConvertInTime(ref fadeIn, ref fadeOut, Application.platform);
			}

			if (fadeIn > 0)
			{
				var fadeInTween = image.DOFade(1, fadeIn);
				// The coroutine polls the tween each frame instead of yielding a fixed time, so it
				// follows the tween's real duration and ends early if the tween is stopped.
				while (fadeInTween.IsPlaying())
				{
					yield return null;
				}

			}

			EventHelper.SafeCall(OnShow);

			if (fadeOut > 0)
			{
				var fadeOutTween = image.DOFade(0, fadeOut);
				while (fadeOutTween.IsPlaying())
				{
					yield return null;
				}
			}

			EventHelper.SafeCall(OnEnd);
		}
	}


	public List<UISplash> splashes;
	[Space]
	public UnityEvent Final;


	public bool ignoreInEditor = true;

	

	IEnumerator Start ()
	{
		for (int i = 0; i < splashes.Count; i++)
		{
			// Yielding the nested enumerator makes Unity run the whole splash before the next one
			// starts.
			yield return splashes[i].Show();
		}


		EventHelper.SafeCall(Final);
	}
} 
