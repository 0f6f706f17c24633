/*
 * Locally configured events offered instead of server ones; GetEvents filters out any whose Id the
 * EventController already has.
 */
using System.Linq;
using UnityEngine;

namespace InGameEvents
{
	[CreateAssetMenu(menuName = "SpecialEvent/OfflineEventSettings")]
    public class OfflineEventSettings : ScriptableObject
    {
		[SerializeField]
		private global::Network.InGameEvents.EventData[] eventDatas;


		public Network.IServerEventData[] GetEvents()
		{
			var eventController = MonoSingleton<GameController>.Instance.EventController;
			return eventDatas.Where(x => eventController.HasEvent(x.Id) == false).ToArray();
		}
	}
}
