/*
 * Swaps the match-3 background sprite for an event. When the window named Match3BackGroundWindow
 * opens while the loaded level's type and key match an entry in match3Data, its background image
 * gets this part's sprite.
 */
using Match3Engine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3BackEventPart : InGameEvents.EventPart
{
	[SerializeField]
	protected List<Match3EventData> match3Data = new List<Match3EventData>();

	[SerializeField]
	protected AssetBundleSprite backGroundSprite;

	public override bool IsAvailable
	{
		get
		{
			// True when any listed entry matches the level currently loaded.
			return match3Data.FindIndex((Match3EventData x) => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey) != -1;
		}
	}

	public override void OnInit()
	{
		UIMainController.OnWindowOpened += new Action<UIBaseWindow>(OnWindowOpened);
	}

	private void OnWindowOpened(UIBaseWindow window)
	{
		if (window.nameId == "Match3BackGroundWindow" && IsAvailable)
		{
			UIMatch3BackgroundWindow uIMatch3BackgroundWindow = window as UIMatch3BackgroundWindow;
			uIMatch3BackgroundWindow.backGroundImage.sprite = backGroundSprite.GetSource();
		}
	}
}
