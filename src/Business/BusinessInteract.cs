/*
 * Pointer input on a business building. Presses are ignored with no building set or while
 * BuildManager's build mode is on, and the customize action starts moving the building's item.
 */
using UnityEngine.EventSystems;

namespace Business
{

	internal class BusinessInteract : CustomizeInteract
	{
		public BusinessBuilding business;
		public override void OnPress(PointerEventData eventData, float pressDuration)
		{
			if (business == null)
				return;
			if (MonoSingleton<GameController>.Instance.BuildManager.buildMode) return;
			base.OnPress(eventData, pressDuration);
		}

		public override void StartCustomize()
		{
			MonoSingleton<GameController>.Instance.BuildManager.StartMove(business.item);
		}
		
		public override void OnBreakPress(PointerEventData eventData)
		{
			if (business == null)
				return;
			base.OnBreakPress(eventData);
		}
	}
}
