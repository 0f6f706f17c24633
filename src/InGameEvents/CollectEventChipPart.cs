/*
 * Match-3 level logic for a collect event. Before play, SetExtraBoosters swaps a random number of
 * board chips for event chips, one per frame; during play each destroyed chip whose event id
 * matches an m_CollectItems entry spawns a floating animation and adds one to _itemsCount. After
 * the level, SendRewardsAfterConvert adds that count to the event item's Progress and reports it
 * to analytics. On exit the point popup shows the count, and accepting with a try-again action
 * resets the count before retrying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace InGameEvents
{
	public class CollectEventChipPart : CoreTaskLogicEventPart, IJellyEventHandler, ITryAgainHandler
	{
		[Serializable]
		protected struct CollectItemInfo
		{
			public int id;
			public AssetBundleFlyAnimationWithTextObject flyObject;
		}

		[Serializable]
		protected struct ChangeItemInfo
		{
			public int id;
			public string name;
		}
		
		public int minConvertItemsCount = 6;
		public int maxConvertItemsCount = 10;
		public bool showEffectOnSpawn = true;
		public float flyOffset = 20f;

		[SerializeField]
		private List<CollectItemInfo> m_CollectItems;
		[SerializeField]
		private List<ChangeItemInfo> m_GenerateItems;
		[SerializeField]
		protected string pointPopup = "Point3Popup";
		
		[System.NonSerialized]
		private int _itemsCount;
		
		[System.NonSerialized]
		protected CollectEventItem m_CollectEventItem;

		public override bool IsLogicAvailable()
		{
			return m_CollectEventItem.IsActive;
		}

		public override IEnumerator SetExtraBoosters()
		{
			_itemsCount = 0;

			// Random.Range with int arguments excludes the maximum, so the defaults give 6 to 9
			// swaps; when no slot is found that step is skipped without a retry, so fewer swaps
			// may happen.
			int convertItemsCount = Random.Range(minConvertItemsCount, maxConvertItemsCount);
			for (int i = 0; i < convertItemsCount; i++)
			{
				Slot slotForReplace = FieldAssistant.main.GetRandomSlotToReplaceChip(true);
				if (slotForReplace == null)
					continue;
				
				Chip oldChip = slotForReplace.GetChip();
				// The replacement is chosen from m_GenerateItems by the old chip's id.
				Chip newChip = GenerateChip(oldChip.id);

				oldChip.HideChip();
				
				newChip.transform.position = slotForReplace.transform.position;
				
				slotForReplace.SetChip(newChip);
				
				if (showEffectOnSpawn)
					SessionAssistant.main.CreateEffect(newChip.transform.position);

				yield return null;
			}
		}

		protected Chip GenerateChip(int id)
		{
			var item = m_GenerateItems.Find(x => x.id == id);
			var prefab = ContentAssistant.main.GetItem(item.name);
			return prefab.GetComponent<Chip>();
		}
		
		protected int GetChipID(Chip chip)
		{
			// Event chips are matched by chipEventId, all other chips by their ordinary id.
			int id = 1;
			CollectEventChip collectEventChip = chip as CollectEventChip;
			if (collectEventChip != null)
			{
				id = collectEventChip.chipEventId;
			}
			else
			{
				id = chip.id;
			}

			return id;
		}
		
		public void OnCreated(Chip chip)
		{
		}

		protected void OnCollectChip(Chip chip, CollectItemInfo info)
		{
			_itemsCount++;

			FlyAnimationWithTextObject instance = this.InstantiateClone(info.flyObject.GetSource());
			instance.transform.SetParent(MonoSingleton<HUDController>.Instance.SpecialItemsRoot);
			instance.transform.position = chip.transform.position;
			instance.transform.localScale = Vector2.one;

			float flyDuration = instance.FlyTo(instance.transform.position + Vector3.up * flyOffset, Vector3.one);

			// The clone is destroyed once the duration returned by its fly animation has passed.
			Destroy(instance.gameObject, flyDuration);
		}

		public override void OnInit()
		{
			m_CollectEventItem = EventItem as CollectEventItem;
		}
		
		public void OnChipDestroy(Slot targetSlot)
		{
			// Chips destroyed after the level has finished are not counted.
			if (SessionAssistant.logic.IsFinished)
			{
				return;
			}
			Chip chip = targetSlot.GetChip();
			if (chip == null)
			{
				return;
			}

			int chipID = GetChipID(chip);
			// Every matching entry counts, so duplicate ids in m_CollectItems count one chip more
			// than once.
			for (int i = 0; i < m_CollectItems.Count; i++)
			{
				if (chipID == m_CollectItems[i].id)
				{
					OnCollectChip(chip, m_CollectItems[i]);
				}
			}
		}

		public override void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards)
		{
			base.SendRewardsAfterConvert(rewards);
			
			// Going through the Progress setter also moves the old value into LastProgress, which
			// the progress windows use to animate the gain.
			m_CollectEventItem.Progress += _itemsCount;
			
			if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
			{
				MonoSingleton<Match3AnalyiticsController>.Instance.additionalEventProgress2 = _itemsCount;
			}
		}

		public override void CompleteLevel()
		{
			base.CompleteLevel();
		}

		public void Exit(Action tryAgain, Action exit)
		{
			UICollectPointPopup pointPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UICollectPointPopup>(this.pointPopup);
			pointPopup.ScoreText.text = _itemsCount.ToString();
			
			pointPopup.Init(m_CollectEventItem);

			pointPopup.OpenPopup(delegate(PopupCallbackParameters x)
			{
				if (x.CallbackType == PopupCallbackType.Accepted && tryAgain != null)
				{
					_itemsCount = 0;
					tryAgain.SafeCall();
				}
			});
		}
		
		public bool CanShow()
		{
			return _itemsCount > 0;
		}
	}
}
