/*
 * Non-main collecting task that is never required for level completion, flying an item from its
 * born position to the target transform and counting it when the flight starts and again when it
 * lands.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

public class TargetHiddenTask : CollectingTask
{
	/// <summary>
	/// A flag separate from the base class's private one, so this class's cleanup and the base
	/// cleanup each run once.
	/// </summary>
	bool _disposed = false;

	int _collectedWithoutFly = 0;
	bool _completeEventInvoke = false;
	public Transform target;

	public TargetHiddenTask(int targetId, int need)
		: base(targetId, need)
	{
		_collectedWithoutFly = Collected;
		_completeEventInvoke = false;
	}

	public override bool IsNeedToComplete { get { return false; } }
	public override bool Complete { get { return Need <= _collectedWithoutFly; } }
	public override bool CompleteProcces { get { return Need <= Collected; } }
	public override bool Main { get { return false; } }

	protected override IEnumerator DoCollectAction(CollectItemData data)
	{
		// When the target is inactive the item is neither counted nor animated.
		if (!target.gameObject.activeInHierarchy)
		{
			yield break;
		}

		++_collectedWithoutFly;

		// Each point is treated as a viewport point of the UI camera, turned into world space,
		// then into a viewport point of the field camera with z set to zero before it is used as a
		// position.
		Vector3 fromUI = MonoSingleton<UIMainController>.Instance.Canvas.worldCamera.ViewportToWorldPoint(data.bornPos);
		Vector3 toMatch3 = MonoSingleton<FieldCamera>.Instance.Camera.WorldToViewportPoint(fromUI);
		toMatch3.z = 0f;

		FlyAnimation flyChip = ContentAssistant.main.GetItem<FlyAnimation>(data.prefabName, toMatch3);

		fromUI = MonoSingleton<UIMainController>.Instance.Canvas.worldCamera.ViewportToWorldPoint(target.position);
		toMatch3 = MonoSingleton<FieldCamera>.Instance.Camera.WorldToViewportPoint(fromUI);
		toMatch3.z = 0f;

		float flyDuration = flyChip.FlyTo(toMatch3, Vector3.one, 1);
		AudioAssistant.Shot("MatchFly", 0.1f);
		yield return new WaitForSeconds(flyDuration);
		Object.Destroy(flyChip.gameObject);

		++Collected;

		if (Need <= Collected && !_completeEventInvoke)
		{
			_completeEventInvoke = !_completeEventInvoke;
			CompleteEventInvoke();
		}
	}

	/// <summary>
	/// Clears the target reference, then the base call drops the event subscribers.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				target = null;
			}
			_disposed = true;
		}

		base.Dispose(disposing);
	}
}
