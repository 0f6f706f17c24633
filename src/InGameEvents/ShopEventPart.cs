/*
 * Tracks purchases across a shop event's element list. OnInit subscribes to every element's OnBuy
 * and sums TotalCost. Each buy then adds its first price to Progress and counts it in
 * TotalBoughtProducts. Save writes the keys of bought elements, and Load marks matching elements
 * bought before rebuilding the counters. IsCompleted, which AdditionalCurrencyTaskLogic consults,
 * becomes true once every element is bought.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

namespace InGameEvents
{
	public class ShopEventPart : EventPart, IAdditionalCurrencyTaskLogic
	{
		public int Progress { get; set; }

		public int TotalCost { get; set; }

		public int TotalBoughtProducts { get; set; }

		public AdditionalCurrencyTaskLogic LogicPart
		{
			get
			{
				// Looked up once from the event item and then cached; the cache is not serialized.
				if (this._logicPart == null)
				{
					this._logicPart = this.EventItem.GetPart<AdditionalCurrencyTaskLogic>();
				}
				return this._logicPart;
			}
		}

		public override void OnInit()
		{
			for (int i = 0; i < this.elements.Count; i++)
			{
				this.elements[i].OnBuy += this.OnBuy;
			}
			this.CalculateTotalCost();
		}

		public override void StartEvent()
		{
			base.StartEvent();
			// Statuses are reset here, and Progress and TotalBoughtProducts are rebuilt from them.
			if (this.resetAllEmelentsOnStart)
			{
				foreach (ShopEventElement shopEventElement in this.elements)
				{
					shopEventElement.status = Shop.Status.unlocked;
				}
				this.CalculateCurrentProgress();
			}
		}

		[ContextMenu("CalculateTotalCost")]
		protected void CalculateTotalCost()
		{
			this.TotalCost = 0;
			for (int i = 0; i < this.elements.Count; i++)
			{
				// Only each element's first price counts: prices 100, 200 and 300 give a TotalCost
				// of 600.
				this.TotalCost += this.elements[i].prices[0].value;
			}
		}

		protected void CalculateCurrentProgress()
		{
			this.Progress = 0;
			this.TotalBoughtProducts = 0;
			for (int i = 0; i < this.elements.Count; i++)
			{
				ShopEventElement shopEventElement = this.elements[i];
				if (shopEventElement.status == Shop.Status.bought)
				{
					// With those prices and the 100 and 300 items bought, Progress is 400 and
					// TotalBoughtProducts is 2.
					this.Progress += shopEventElement.prices[0].value;
					this.TotalBoughtProducts++;
				}
			}
		}

		public bool IsCompleted()
		{
			// An empty element list counts as completed.
			return this.elements.Count - this.TotalBoughtProducts == 0;
		}

		public bool CanBuy()
		{
			if (this.IsCompleted())
			{
				return false;
			}
			for (int i = 0; i < this.elements.Count; i++)
			{
				// A single buyable element is enough.
				if (this.elements[i].CanBuy())
				{
					return true;
				}
			}
			return false;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		protected void OnBuy(Shop.ShopItem item)
		{
			this.Progress += item.prices[0].value;
			this.TotalBoughtProducts++;
			// eventLevelId is the current level minus the level at event start: 57 minus 50 gives
			// 7.
			MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(delegate(ISpecialEventHandler x)
			{
				x.SpecialEventProgress(new DTOSpecialEventProgress
				{
					customizationName = item.name,
					currencySpent = item.prices[0].value,
					progress = this.TotalBoughtProducts,
					eventLevelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Engine.Match3Type.Default) - (this.EventItem as ShopEventItem).LevelOnEventStart
				});
			});
		}

		public override void Load(EventData.SEvent sEvent)
		{
			base.Load(sEvent);
			ShopEventItem.SShopEvent shopEvent = sEvent as ShopEventItem.SShopEvent;
			if (shopEvent == null)
			{
				return;
			}
			for (int i = 0; i < shopEvent.i.Count; i++)
			{
				string id = shopEvent.i[i];
				// Keys with no matching element are skipped; elements missing from the saved list
				// keep their current status.
				Shop.ShopItem shopItem = this.elements.Find((ShopEventElement x) => x.key == id);
				if (shopItem != null)
				{
					shopItem.status = Shop.Status.bought;
				}
			}
			this.CalculateCurrentProgress();
		}

		public override void Save(EventData.SEvent sEvent)
		{
			base.Save(sEvent);
			ShopEventItem.SShopEvent shopEvent = sEvent as ShopEventItem.SShopEvent;
			if (shopEvent == null)
			{
				return;
			}
			shopEvent.progress = this.Progress;
			// Cleared first, so the record holds exactly the keys bought right now.
			shopEvent.i.Clear();
			for (int i = 0; i < this.elements.Count; i++)
			{
				ShopEventElement shopEventElement = this.elements[i];
				if (shopEventElement.status == Shop.Status.bought)
				{
					shopEvent.i.Add(shopEventElement.key);
				}
			}
		}

		public List<ShopEventElement> elements;

		public bool resetAllEmelentsOnStart = true;

		[NonSerialized]
		private AdditionalCurrencyTaskLogic _logicPart;
	}
}
