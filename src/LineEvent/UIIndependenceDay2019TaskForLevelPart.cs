/*
 * Task-for-level window part that only defers to the line event base.
 */
using UnityEngine;

namespace LineEvent
{
	public class UIIndependenceDay2019TaskForLevelPart : UILineTasksForLevelPart
	{
		public override void OpenWindow()
		{
			base.OpenWindow();
		}
	}
}
