/*
 * Plays an event's cutscenes and records whether each was seen. StartCutscenePart plays its scene
 * when the event starts, unless the event has already ended, and can add an event popup node to
 * run at the finish of the action manager. EndCutscenePart plays its scene when the event ends.
 * InitialCutscenePart checks the event's saved prefs at init and, if its key is already there,
 * plays an alternative scene or nothing.
 */
using Assets.Scripts.Cutscene;
using System;
using UnityEngine;

public class StartCutscenePart : CutscenePart
{
	public bool showPopupAtFinish = true;

	public bool doNotWaitForFinishPopup = true;

	public bool inQuenue = true;

	public override void StartEvent()
	{
		base.StartEvent();
		if (EventItem.IsEventEnd())
		{
			return;
		}
		// Points every popup node inside the scene at this event before playback, so the popups
		// the cutscene opens belong to this event.
		cutScene.ForEachAction<OpenEventPopupNode>(SetEvent);
		PlayCutScene(cutScene);
		if (showPopupAtFinish)
		{
			OpenEventPopupNode openEventPopupNode = ScriptableObject.CreateInstance<OpenEventPopupNode>();
			openEventPopupNode.Event = EventItem;
			openEventPopupNode.DoNotWaitForFinish = doNotWaitForFinishPopup;
			openEventPopupNode.InQueue = inQuenue;
			// Added at the finish of the action manager's run, so it comes after the cutscene just
			// started.
			MonoSingleton<ActionManager>.Instance.AddNodeAtFinish(openEventPopupNode);
		}
	}

	protected void SetEvent(OpenEventPopupNode node)
	{
		node.Event = EventItem;
	}

	public override void Load(EventData.SEvent sEvent)
	{
		base.Load(sEvent);
		Viewed = sEvent.viewedStartCutscene;
	}

	public override void Save(EventData.SEvent sEvent)
	{
		base.Save(sEvent);
		sEvent.viewedStartCutscene = Viewed;
	}
}
public class EndCutscenePart : CutscenePart
{
	public override void EndEvent()
	{
		base.EndEvent();
		PlayCutScene(cutScene);
	}

	public override void Save(EventData.SEvent sEvent)
	{
		base.Save(sEvent);
		sEvent.viewedFinishCutscene = Viewed;
	}

	public override void Load(EventData.SEvent sEvent)
	{
		base.Load(sEvent);
		Viewed = sEvent.viewedFinishCutscene;
	}
}
public class InitialCutscenePart : StartCutscenePart
{
	private const string SAVE_VALUE = "1";

	public string saveKey = string.Empty;

	public QuestObject alternativeCutscene;

	[NonSerialized]
	protected bool m_AlreadyExist;

	public override void OnInit()
	{
		base.OnInit();
		if (EventItem is InGameEvents.ISaveEvent)
		{
			// Read only here, so the key written in OnComplete changes the choice at the next
			// init, not during this run; events without saved prefs leave it false and always get
			// the main scene.
			m_AlreadyExist = (EventItem as InGameEvents.ISaveEvent).EventPrefs.HasString(saveKey);
		}
	}

	public override void PlayCutScene(QuestObject scene)
	{
		if (!m_AlreadyExist)
		{
			base.PlayCutScene(scene);
		}
		else if (alternativeCutscene != null)
		{
			base.PlayCutScene(alternativeCutscene);
		}
	}

	public override void OnComplete()
	{
		base.OnComplete();
		if (EventItem is InGameEvents.ISaveEvent)
		{
			(EventItem as InGameEvents.ISaveEvent).EventPrefs.SetString(saveKey, "1");
		}
	}
}
