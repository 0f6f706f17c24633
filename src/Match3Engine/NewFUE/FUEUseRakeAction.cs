/*
 * Tutorial action for the rake booster. It locks input down to the slots it allows, then shows a
 * popup, a mask over the centre slot and extra items stacked on that slot. The action coroutine
 * itself ends at once, and the serialized booster-waste condition decides when the step is over.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
	[NodeGroup("Action")]
	public class FUEUseRakeAction : FUEBaseSlotAction
	{
		[SerializeField]
		protected FUEWaitUntilBoosterWasteStepData condition;

		public override IEnumerator PlayAction()
		{
			InitSlots();

			// Turning every collider off before re-enabling the allowed ones leaves only those
			// slots able to take input.
			SetAllColliders(false);
			SetAvailColliders(true);

			HUDController.DisableButtons();

			var scale = data.GetScale();
			ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
			// The mask is sized from the data scale, so a scale of 1.5 passes 3.0 and 1.5.
			ShowMask(data.maskProperties, centerSlot.SlotScreenPosition, 0, 1.0f, 2 * scale, scale, 1.0f);
			ShowAdditionalItems();
			// The step does not finish here; it is held open until the condition from
			// GetActionFinishCondition completes.
			yield break;
		}

		protected override void ShowAdditionalItems()
		{
			base.ShowAdditionalItems();
			for(var i = 0; i < additionalItems.Count; i++)
			{
				var item = additionalItems[i];
				// The base call shows the items first, then each one is moved onto the centre slot
				// and its rotation is reset.
				item.transform.position = centerSlot.SlotPosition;
				item.transform.localEulerAngles = Vector3.zero;
			}
		}

		public override FUEBaseStepData GetActionData()
		{
			return data;
		}

		public override FUECondition GetActionFinishCondition()
		{
			return condition;
		}
	}
}
