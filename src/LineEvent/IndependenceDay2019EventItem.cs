/*
 * Line event item asset type that adds nothing to LineEventItem.
 */
using UnityEngine;
using InGameEvents;

namespace LineEvent
{
	[CreateAssetMenu(menuName = "SpecialEvent/IndependenceDay2019EventItem")]
	public class IndependenceDay2019EventItem : LineEventItem
	{

	}
}
