/*
 * Raises a UnityEvent repeatedly while a condition holds, spacing the calls by more than delay
 * units of DateTimeUtils.GetCurrentTime, with the last time kept in PlayerPrefs under prefsKey.
 */
using Assets.Scripts.Cutscene;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace InGameEvents
{
	[Serializable]
	public class ReminderPart : EventPart
	{
		public string prefsKey = string.Empty;

		public ConditionNode contidion;

		public UnityEvent raiseEvent;

		public int delay = 86400;

		public override void OnInit()
		{
		}

		public bool CanRun()
		{
			if (string.IsNullOrEmpty(prefsKey))
			{
				return false;
			}
			contidion.Update();
			return contidion.GetState();
		}

		public override void StartEvent()
		{
			base.StartEvent();
			if (CanRun() && !PlayerPrefs.HasKey(prefsKey))
			{
				int currentTime = DateTimeUtils.GetCurrentTime();
				PlayerPrefs.SetInt(prefsKey, currentTime);
			}
		}

		public override void UpdateEvent()
		{
			base.UpdateEvent();
			if (CanRun())
			{
				int currentTime = DateTimeUtils.GetCurrentTime();
				if (PlayerPrefs.HasKey(prefsKey))
				{
					int @int = PlayerPrefs.GetInt(prefsKey);
					// The test is strictly greater: with a stored time of 1000 and delay 86400, a
					// current time of 87400 does not fire but 87401 does, and the stored time then
					// moves to now.
					if (currentTime - @int > delay)
					{
						raiseEvent.Invoke();
						PlayerPrefs.SetInt(prefsKey, currentTime);
					}
				}
				else
				{
					PlayerPrefs.SetInt(prefsKey, currentTime);
				}
			}
		}

		public override void EndEvent()
		{
			base.EndEvent();
			PlayerPrefs.DeleteKey(prefsKey);
		}
	}
}
