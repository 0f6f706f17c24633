using DG.Tweening;
using UnityEngine;

/// <summary>
/// Used to animate a change in the state of the building with DOTween animation
/// </summary>
public class BuildingTweenTransition : BuildingTransitionAnimation
{
	public string startId;
	public override void PlayAnimation()
	{
		// Restarts this object's tweens with the given id, defaulting to "start", including their
		// delays.
		DOTween.Restart(base.gameObject, string.IsNullOrEmpty(this.startId) ? "start" : this.startId, true);
	}
}
