/*
 * Ground tile chip: a friable, unswappable block that can carry lock layers and jewels, drawn as
 * child sprites above its base sprite. While the field changes, it keeps recomputing which sides
 * face open neighbours and passes that to its BorderedTile. Hits first strip lock layers one at a
 * time. Once unlocked, a hit collects each jewel and removes the tile, or plays a crush animation
 * when nothing was collected. Initialize relies on the renderer and chip cached in Awake.
 */
using Match3Engine.Abilities;
using Match3Engine.Core.EventSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Match3Engine
{
	public class Ground : Collectible
	{
		public Sprite[] locksSprites;
		public  Sprite[] jewelsSprites;
		public Sprite[] sprites;
		public int LockPower;
		public int Jewels;
    
		private BorderedTile tile;
		private SpriteRenderer sr;
		private SpriteRenderer midSr;
		private SpriteRenderer topSr;
		private Chip chip;
		private bool _matching;
		public bool matching
		{
			get { return _matching; }
			set
			{
				if (value == _matching) return;
				_matching = value;
				chip.matching = _matching;
				if(_matching) SessionAssistant.main.matching++;
				else SessionAssistant.main.matching--;
			}
		}
		/// <summary>
		/// Set once the tile starts being destroyed, which stops any further border refreshes.
		/// </summary>
		private bool _blockUpdate;
    
		private int _prevChangesId;
		private bool _updateBorders;
		private float _nextUpdateTime;
    
		private void Awake()
		{
			_blockUpdate = false;
			chip = GetComponent<Chip>();
			chip.friable = true;
			chip.LockSwap = true;
			chip.LockMatch = true;
			chip.LockReplace = true;
			cId = chip.id; 
			FieldAssistant.main.CacheItem(this);
			sr = GetComponent<SpriteRenderer>();
			tile = GetComponent<BorderedTile>();
		}
		private void OnDestroy()
		{
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}
		/// <summary>
		/// Border refresh is throttled. A change in SessionAssistant.main.changes only raises a
		/// flag. The flag is served at most every 0.2 seconds, through a DetectBorders call delayed
		/// by 0.1 seconds.
		/// </summary>
		private void Update()
		{
			if (_prevChangesId != SessionAssistant.main.changes && !_blockUpdate)
			{
				_prevChangesId = SessionAssistant.main.changes;
				_updateBorders = true;
			}
			if (_updateBorders && Time.time > _nextUpdateTime)
			{
				_updateBorders = false;
				_nextUpdateTime = Time.time + 0.2f;
				InvokeHelper.Invoke(DetectBorders, 0.1f);
			}
		}
    
		public void Initialize()
		{
			if (chip.id < sprites.Length) 
				sr.sprite = sprites[chip.id];

			SetLockPower(LockPower);
			DetectBorders();
		}

		public override Chip GetChip()
		{
			return chip;
		}
    
		/// <summary>
		/// Power is clamped at zero. Power 2 shows locksSprites[1] on a child drawn four sorting
		/// orders above the base. Zero removes the lock renderer.
		/// </summary>
		public void SetLockPower(int power)
		{
			LockPower = Mathf.Max(0, power);
			if (LockPower > 0)
			{
				if (topSr == null)
					topSr = Utils.CreateChildSprite(transform, "TopSr", sr.sortingOrder + 4);
				topSr.sprite = locksSprites[LockPower - 1];
			}
			else if(topSr) Destroy(topSr);
		}
    
		/// <summary>
		/// Same scheme as the locks, but the jewel layer sits three orders above the base so locks
		/// stay on top.
		/// </summary>
		public void SetJewels(int count)
		{
			Jewels = Mathf.Max(0, count);
			if (Jewels > 0)
			{
				if (midSr == null) 
					midSr = Utils.CreateChildSprite(transform, "MidSr", sr.sortingOrder + 3);
				midSr.sprite = jewelsSprites[Jewels - 1];
			}
			else if(midSr) Destroy(midSr);
		}
    
		private IEnumerator DestroyChipFunction(bool notify)
		{
			// Example: with LockPower 2, one hit brings it to 1 and a second hit brings it to 0
			// and clears LockDestroy. Only the next hit collects and removes the tile, except when
			// chip.id is 20, which is destroyed on that same second hit.
			_blockUpdate = LockPower <= 0;
			var x = chip.parentSlot.slot.x;
			var y = chip.parentSlot.slot.y;
			if (LockPower <= 0)
			{
				matching = true;
				var jewelCollect = false;
				var collectData = new CollectItemData()
				{
					id = cId,                    
					item = transform,
					bornPos = transform.position,
					prefabName = "GroundCoinCollectEffect",
					upScale = 1f
				};
				// Collect is tried once per jewel, with a 0.1 second pause after each success.
				for (var i = 0; i < Jewels; i++)
				{
					if (SessionAssistant.logic.Collect(collectData))
					{
						jewelCollect = true;
						yield return new WaitForSeconds(0.1f);
					}
				}

				if (jewelCollect)
				{
					matching = false;
					chip.ParentRemove();
					Destroy(gameObject);
					yield break;
				}

				yield return StartCoroutine(DestroyChipNowRoutine());
			}
			else
			{
				if (LockPower > 0)
					SetLockPower(LockPower - 1);
				chip.destroing = false;
				SessionAssistant.main.Pool.Pop("BlockCrush", new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento()
				{
					position = transform.position,
					rotation = Quaternion.identity
				});
				if (LockPower == 0)
				{
					chip.LockDestroy = false;
					if (chip.id == 20)
						yield return StartCoroutine(DestroyChipNowRoutine());
				}
			}
		}
    
		private IEnumerator DestroyChipNowRoutine()
		{
			var anim = GetComponent<Animation>();
			chip.animations.PlayDestroyAnimation(anim);
			AudioAssistant.Shot("ChipCrush");
			SetJewels(0);
			if (chip.id < Constants.SimpleChipCrushNames.Length)
				SessionAssistant.main.Pool.Pop(Constants.SimpleChipCrushNames[chip.id], new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento()
				{
					position = transform.position,
					rotation = Quaternion.identity
				});

			yield return new WaitForSeconds(0.1f);
			matching = false;
			chip.ParentRemove();
			var wait_anim = new WaitWhile(() => anim.isPlaying);
			yield return wait_anim;
			Destroy(gameObject);
		}

		private void DetectBorders()
		{
			if (!chip || !chip.parentSlot) return;
			var slot = chip.parentSlot.slot;
			foreach (var item in Utils.DirMap)
			{
				var pos = item.Value;
				var nonNullslot = FieldAssistant.main.GetSlot(slot.x + pos[0], slot.y + pos[1]);
				// A side counts as open when the neighbour slot is missing or empty, or when its
				// chip neither has id 12 nor carries an IceAbility.
				if(nonNullslot != null && nonNullslot.GetChip() != null)
					tile.Env[item.Key] = nonNullslot.GetChip().id != 12 && !nonNullslot.GetChip().GetAbility<IceAbility>();
				else
					tile.Env[item.Key] = true;
			}
			tile.UpdateState();
		}
	}
}
