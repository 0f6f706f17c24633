/*
 * Collecting task that is always main and always required for completion, flying each collected
 * item to its HUD panel slot and counting it twice: once when the flight starts and once when it
 * lands.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

public class PhotopartPanelCollectingTask : CollectingTask
{
	int _collectedWithoutFly = 0;
	bool _completeEventInvoke = false;

	public PhotopartPanelCollectingTask(int target, int need)
		: base(target, need)
	{
		_collectedWithoutFly = Collected;
		_completeEventInvoke = false;
	}

	public override bool IsNeedToComplete { get { return true; } }
	/// <summary>
	/// _collectedWithoutFly rises when a flight starts and decides Complete, so
	/// CollectLevelLogic.Collect stops routing items once enough are in the air; Collected rises
	/// after landing and decides CompleteProcces.
	/// </summary>
	public override bool Complete { get { return Need <= _collectedWithoutFly; } }
	public override bool CompleteProcces { get { return Need <= Collected; } }
	public override bool Main { get { return true; } }

	protected override IEnumerator DoCollectAction(CollectItemData data)
	{
		// If the panel has no slot for the target, nothing is counted and the item is not moved or
		// destroyed.
		Vector3? slotPos = HUDController.GetCollectPanelSlotPos(TargetId);
		if (slotPos.HasValue)
		{
			++_collectedWithoutFly;

			SpriteRenderer spr = data.item.GetComponent<SpriteRenderer>();
			spr.sortingOrder = spr.sortingOrder + 100;

			Vector2 randDirect = Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360));

			float animDuration = AnimationAssistant.main.CollectElemFlyTo(data.item.transform, (Vector3)slotPos, 
				Utils.Rotate2DVec(Vector3.down, UnityEngine.Random.Range(0, 360)) * 0.2f, 0.00001f, 1f, 1.2f, 
				data.upScale, true, 8f);
			AudioAssistant.Shot("MatchFly", 0.1f);
			yield return new WaitForSeconds(animDuration + 0.1f);
			UnityEngine.Object.Destroy(data.item.gameObject);

			++Collected;

			// _completeEventInvoke makes OnComplete fire only once, even if more items land after
			// Need is reached.
			if (Need <= Collected && !_completeEventInvoke)
			{
				_completeEventInvoke = !_completeEventInvoke;
				CompleteEventInvoke();
			}
		}
		else
		{
			Debug.LogFormat("Panel have not slot for chip {0}", TargetId);
		}
	}
}
