/*
 * Shop event that records the player's match-3 level at its first start and keeps it in its own
 * save record, SShopEvent.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Network.InGameEvents;
using Shop;
using UnityEngine;

namespace InGameEvents
{
	[CreateAssetMenu(menuName = "SpecialEvent/ShopEvent/ShopEventItem")]
	public class ShopEventItem : SpecialEventItem
	{
		protected override EventData.SEvent CreateNewSaveData()
		{
			return new ShopEventItem.SShopEvent();
		}

		public override void StartEvent()
		{
			// Read before base.StartEvent, so restarting an already started event keeps the
			// original level.
			bool isStarted = base.IsStarted();
			base.StartEvent();
			if (isStarted)
			{
				return;
			}
			this.LevelOnEventStart = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Engine.Match3Type.Default);
		}

		public override void Load(EventData.SEvent sEventData)
		{
			base.Load(sEventData);
			ShopEventItem.SShopEvent sshopEvent = sEventData as ShopEventItem.SShopEvent;
			this.LevelOnEventStart = sshopEvent.ls;
		}

		public override void Save(EventData.SEvent sEventData)
		{
			base.Save(sEventData);
			ShopEventItem.SShopEvent sshopEvent = sEventData as ShopEventItem.SShopEvent;
			sshopEvent.ls = this.LevelOnEventStart;
		}

		[NonSerialized]
		public int LevelOnEventStart;

		[Serializable]
		public class SShopEvent : EventData.SEvent
		{
			/// <summary>
			/// ls holds LevelOnEventStart; i holds the keys of bought elements, filled by
			/// ShopEventPart.Save.
			/// </summary>
			public int ls;

			public List<string> i = new List<string>();
		}
	}
}
