/*
 * Event data for a collect event: holds the item count gathered across levels, the value before
 * its last change, and the match-3 levels where the event runs. Progress is written to and read
 * from the event's save record.
 */
using System;
using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using UnityEngine;

namespace InGameEvents
{
	[CreateAssetMenu(menuName = "SpecialEvent/CollectEventItem")]
	public class CollectEventItem : SpecialEventItem
	{
		public List<Match3EventData> match3Data = new List<Match3EventData>();
		
		[System.NonSerialized]
		protected int m_Progress;
		[System.NonSerialized]
		protected int m_LastProgress;

		[System.NonSerialized]
		protected RewardPart m_RewardPart;
		
		public int Progress
		{
			get
			{
				return m_Progress;
			}
			set
			{
				// Each set moves the old value into LastProgress, so setting Progress to itself
				// makes the two equal.
				m_LastProgress = m_Progress;
				m_Progress = value;
			}
		}

		public int LastProgress
		{
			get
			{
				return m_LastProgress;
			}
			protected set
			{
				m_LastProgress = value;
			}
		}

		public bool IsActive
		{
			get
			{
				var isWindow = match3Data.FindIndex(x => x.type == Match3Engine.LevelLoadController.Match3Type && x.key == Match3Engine.LevelLoadController.LevelKey) != -1;
				// The event stops counting as active once every reward has been received.
				var isRewards = m_RewardPart.rewards.TrueForAll(x => x.Received);
				return isWindow && !isRewards;
			}
		}

		public override void Init()
		{
			base.Init();
			m_RewardPart = this.GetPart<RewardPart>();
		}

		public override void Load(EventData.SEvent sEventData)
		{
			base.Load(sEventData);
			Progress = sEventData.progress;

			// Right after loading no gain is pending, so LastProgress is made equal to the loaded
			// value.
			LastProgress = Progress;
		}

		public override void Save(EventData.SEvent sEventData)
		{
			base.Save(sEventData);
			sEventData.progress = Progress;
		}
	}
}
