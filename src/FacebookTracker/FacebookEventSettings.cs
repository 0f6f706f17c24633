using System.Collections.Generic;
using UnityEngine;

namespace FacebookTracker
{
	/// <summary>
	/// Facebook event settings.
	/// </summary>
	[CreateAssetMenu(menuName = "Settings/FacebookEventsSettings")]
	public class FacebookEventSettings : ScriptableObject
	{
		/// <summary>
		/// Events list.
		/// </summary>
        public List<FacebookEvent> events = new List<FacebookEvent>();
	}
}
