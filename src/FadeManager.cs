using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen fade placed in the scene: Fade(true) covers the screen over the duration (before a
/// scene change), Fade(false) uncovers it. The cover blocks input while it is not transparent.
/// </summary>
public class FadeManager : MonoSingleton<FadeManager>
{
	public CanvasGroup fadeGroup;

	private Coroutine _fadeRoutine;

	public void Fade(bool cover, float duration)
	{
		if (fadeGroup == null)
		{
			fadeGroup = GetComponent<CanvasGroup>();
			if (fadeGroup == null)
			{
				fadeGroup = gameObject.AddComponent<CanvasGroup>();
			}
		}
		if (_fadeRoutine != null)
		{
			StopCoroutine(_fadeRoutine);
		}
		_fadeRoutine = StartCoroutine(FadeRoutine(cover ? 1f : 0f, duration));
	}

	private IEnumerator FadeRoutine(float target, float duration)
	{
		fadeGroup.blocksRaycasts = true;
		float start = fadeGroup.alpha;
		float time = 0f;
		while (time < duration)
		{
			time += Time.unscaledDeltaTime;
			fadeGroup.alpha = Mathf.Lerp(start, target, duration > 0f ? time / duration : 1f);
			yield return null;
		}
		fadeGroup.alpha = target;
		fadeGroup.blocksRaycasts = target > 0f;
		_fadeRoutine = null;
	}
}
