/*
 * Collectible chip of type Lizard, locked against replacement and registered in the field cache
 * from Awake until OnDestroy. When destroyed, it asks the level logic to collect it under a fixed
 * id, with effect prefab names built from the chip id. A collected chip notifies jelly handlers
 * and plays a sound; an uncollected one launches a fly effect instead. Both paths then clear
 * matching, detach the chip from its slot and destroy it.
 */
using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Match3Engine.Utility;
namespace Match3Engine
{
	/// <summary>
	/// Balloon-type collectible; its effect prefab names are suffixed with the chip id.
	/// </summary>
	public class Lizard : Collectible
	{
		public SpriteRenderer Sr;
		public Sprite[] sprites;
		public Sprite[] frames;
		private int _frameNum;
		private int _framesCount;
		private float _timeline;
		private bool _animate;
		private Chip chip;

		private bool _matching;

		/// <summary>
		/// The session counter changes only when the value really changes, so the false set in
		/// OnDestroy after the routine does not decrement twice.
		/// </summary>
		public bool matching
		{
			get { return _matching; }
			set
			{
				if (value == _matching) return;
				_matching = value;
				chip.matching = _matching;
				if (_matching) SessionAssistant.main.matching++;
				else SessionAssistant.main.matching--;
			}
		}
		private void Awake()
		{
			if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
			_framesCount = frames.Length;
			chip = GetComponent<Chip>();
			chip.chipType = Chip.ChipType.Lizard;
			chip.LockReplace = true;
			cId = chip.id;
			FieldAssistant.main.CacheItem(this);
		}

		private void Start()
		{
			chip.animations.PlayIdleAnimation(chip.animController, true);
		}

		private void OnDestroy()
		{
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}

		private void Update()
		{
		}

		public override Chip GetChip()
		{
			return chip;
		}
    
		public void PlayAnim()
		{
			_animate = true;
		}

		public void StopAnim()
		{
			_animate = false;
		}

		private IEnumerator DestroyChipFunction(bool notify)
		{            
			matching = true;
			LevelLogic logic = SessionAssistant.logic;
			var collectData = new CollectItemData()
			{
				id = 15,
				item = transform,
				bornPos = transform.position,
				prefabName = "BalloonCollectEffect_" + chip.id,
				upScale = 1f
			};

			// If the level does not collect it, the balloon flies off instead, and the effect is
			// destroyed once flyDuration has passed.
			if (logic.Collect(collectData))
			{
				// Runs before ParentRemove below, while parentSlot still points to the slot.
				EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(chip.parentSlot.slot));
				AudioAssistant.Shot("JamBottom");
				chip.collapseToPowerup = false;
			}
			else
			{
				var flyItem = ContentAssistant.main.GetItem<FlyAnimation>("BalloonFlyEffect_" + chip.id, transform.position);
				// The target is 10 units right and up from the chip, so (2,3) flies to (12,13).
				var flyDuration = flyItem.FlyTo(transform.position + new Vector3(1, 1) * 10, Vector3.one);
				InvokeHelper.Invoke(() =>
				{
					// The fly item may already be gone when the delayed call runs.
					if (flyItem != null)
						Destroy(flyItem.gameObject);
				}, flyDuration);
			}

			matching = false;
			chip.ParentRemove();
			Destroy(gameObject);
			yield break;
		}
	}
}
