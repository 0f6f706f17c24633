/*
 * Plays match-3 progress cutscenes for an event that has a LevelEventPart. At init it compares
 * each entry's level with the player's saved level for the event's match-3 key and type. On each
 * update after a completed level of that same key and type, it compares with the level just loaded
 * instead. Each check plays at most one cutscene, the first unviewed entry in list order below the
 * threshold, and marks it viewed. Viewed flags are saved as list indices, so reordering
 * cutScenesData changes which entries count as seen.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CutscenesPart : InGameEvents.EventPart
{
	[Serializable]
	public class CutSceneData
	{
		public QuestObject cutScene;

		public int level;

		[NonSerialized]
		private bool m_Viewed;

		public bool Viewed
		{
			get
			{
				return m_Viewed;
			}
			set
			{
				m_Viewed = value;
			}
		}
	}

	public List<CutSceneData> cutScenesData = new List<CutSceneData>();

	[NonSerialized]
	protected LevelEventPart m_LevelPart;

	public override void OnInit()
	{
		m_LevelPart = EventItem.GetPart<LevelEventPart>();
		TryStartCutScenesOnStart();
	}

	public override void UpdateEvent()
	{
		base.UpdateEvent();
		TryStartCutScenes();
	}

	public virtual void TryStartCutScenesOnStart()
	{
		if (m_LevelPart == null)
		{
			return;
		}
		AdditionalMatch3Data match3Data = m_LevelPart.match3Data;
		AdditionalMatch3Data savedMatch3Data = MonoSingleton<GameController>.Instance.GetMatch3Data(match3Data.key, match3Data.type);
		// The threshold is one below the saved level, and the test is strict: with a saved level
		// of 5 the threshold is 4, so an entry at level 3 plays and one at level 4 does not.
		int lastCompletedLevel = savedMatch3Data.level - 1;
		for (int i = 0; i < cutScenesData.Count; i++)
		{
			CutSceneData cutSceneData = cutScenesData[i];
			if (cutSceneData.level < lastCompletedLevel && !cutSceneData.Viewed)
			{
				MonoSingleton<ActionManager>.Instance.PlayQuestObject(cutSceneData.cutScene, new Quest(), true);
				cutSceneData.Viewed = true;
				break;
			}
		}
	}

	public virtual void TryStartCutScenes()
	{
		if (!(m_LevelPart == null))
		{
			bool completed = LevelLoadController.Completed;
			if (completed)
			{
				AdditionalMatch3Data match3Data = m_LevelPart.match3Data;
				var match3Type = LevelLoadController.Match3Type;
				var levelKey = LevelLoadController.LevelKey;
				int currentLevel = LevelLoadController.CurrentLevel;
				if (match3Data.key == levelKey && match3Data.type == match3Type)
				{
					for (int i = 0; i < cutScenesData.Count; i++)
					{
						CutSceneData cutSceneData = cutScenesData[i];
						if (cutSceneData.level < currentLevel && !cutSceneData.Viewed)
						{
							MonoSingleton<ActionManager>.Instance.PlayQuestObject(cutSceneData.cutScene, new Quest(), true);
							cutSceneData.Viewed = true;
							break;
						}
					}
				}
			}
		}
	}

	public override void Load(EventData.SEvent sEvent)
	{
		base.Load(sEvent);
		for (int i = 0; i < cutScenesData.Count; i++)
		{
			// Viewed is not serialized, so this is its only restore: an entry counts as seen when
			// its index is in the saved list.
			cutScenesData[i].Viewed = sEvent.cutscenes.FindIndex((int x) => x == i) != -1;
		}
	}

	public override void Save(EventData.SEvent sEvent)
	{
		sEvent.cutscenes.Clear();
		for (int i = 0; i < cutScenesData.Count; i++)
		{
			if (cutScenesData[i].Viewed)
			{
				sEvent.cutscenes.Add(i);
			}
		}
		base.Save(sEvent);
	}
}
