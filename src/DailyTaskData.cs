/*
 * Serializable save record for a daily-task event: one entry per task, holding its id, progress
 * count and end date.
 */
using System;
using System.Collections.Generic;

public class DailyTaskData: EventData.SEvent
{
	
	public List<SDailyTask> tasks = new List<SDailyTask>();



	[Serializable]
	public class SDailyTask
	{
		public string id;
		public int progress;
		public int endDate;
	}
}
