/*
 * Acorn chip behaviour. On Awake it sets up its Chip as a friable nut that cannot match or be
 * replaced, and it registers with the field cache, which OnDestroy undoes. Destruction first
 * offers the acorn to the session logic as a collectible. If the logic accepts it, the acorn
 * leaves at once; otherwise it plays the crush animation and then removes itself.
 */
using Match3Engine;
using Match3Engine.Core.EventSystem;
using System.Collections;
using Match3Engine.ObjectPool;
using UnityEngine;
namespace Match3Engine
{
	public class Acorn : Collectible
	{
		public SpriteRenderer Sr;
		public int LockPower;
		public Chip chip;
		public Sprite[] sprites;
		private bool _matching;
		/// <summary>
		/// The setter keeps SessionAssistant.main.matching balanced. Each false-to-true change adds
		/// one and each true-to-false change subtracts one. Repeated values are ignored, so the
		/// counter never counts twice.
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
			if(!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
			chip = GetComponent<Chip>();
			chip.chipType = Chip.ChipType.Nut;
				chip.friable = true;
			chip.LockMatch = true;
			chip.LockReplace = true;
			cId = chip.id;
			FieldAssistant.main.CacheItem(this);
		}
		private void OnDestroy()
		{
			// Resetting here still decrements the shared counter when the object is destroyed in
			// the middle of an animation.
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override Chip GetChip()
		{
			return chip;
		}

		private IEnumerator DestroyChipFunction(bool notify)
		{
			if (chip.LockDestroy)
			{
				chip.destroing = false;
				yield break;
			}
			matching = true;
			var collectData = new CollectItemData()
			{
				id = cId,
				item = transform,
				bornPos = transform.position,
				prefabName = "AcornCollectEffect",
				upScale = 1f
			};
			if (SessionAssistant.logic.Collect(collectData))
			{
				matching = false;
				EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(chip.parentSlot.slot));
				chip.ParentRemove();
				Destroy(gameObject);
				yield break;
			}

			yield return DestroyChipNowRoutine();
		}

		private IEnumerator DestroyChipNowRoutine()
		{
			var anim = GetComponent<Animation>();
			chip.animations.PlayDestroyAnimation(anim);
			AudioAssistant.Shot("ChipCrush");
			yield return new WaitForSeconds(0.1f);
			matching = false;
			var slot = chip.parentSlot.slot;
			chip.ParentRemove();
			EventManager.Notify<IJellyEventHandler>(n => n.OnChipDestroy(slot));
			var wait_anim = new WaitWhile(() => anim.isPlaying);
			yield return wait_anim;
			Destroy(gameObject);
		}
	}
}
