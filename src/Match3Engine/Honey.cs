/*
 * Honey is an obstacle that sits over a board slot and blocks it until it has been hit enough
 * times. Initialize saves the slot's gravity and lock flags and the chip's three lock flags,
 * forces them all on, and marks the slot in the field's honey grid. Each nearby match or explosion
 * goes through NearCrushFunction. While lock power is above zero, a hit lowers it by one. At zero,
 * the hit restores the saved flags, clears the grid cell, reports a collect and destroys the
 * object. Update watches a session change counter to redraw the tile's borders against
 * neighbouring honey.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Honey : Immovable
	{
		#region Public Variables

		public SpriteRenderer Sr;
		public Slot slot;

		public Sprite[] sprites;
		public Sprite[] lockSprites; // Sprites for different lock levels

		#endregion

		#region Protected Variables

		/// <summary>
		/// Extra hits left before the honey breaks; 0 means the next hit breaks it.
		/// </summary>
		protected int LockPower; // Current lock level
		protected int eventCountBorn; // Current events count when object is created

		#endregion

		#region Private Variables

		private SpriteRenderer topSr;

		private BorderedTile _tile;

		/// <summary>
		/// Last seen value of SessionAssistant.main.changes, compared each frame to notice board
		/// changes.
		/// </summary>
		private int _prevChangesId;

		/// <summary>
		/// Saved by Initialize and written back only when the honey breaks.
		/// </summary>
		private bool _prevSlotGravity;
		private bool _prevSlotLocked;

		private bool _prevChipLockSwap;
		private bool _prevChipLockMatch;
		private bool _prevChipLockReplace;

		private bool _updateBorders;
		private float _nextUpdateTime;

		#endregion

		#region MonoBehavour

		private void Awake()
		{
			FieldAssistant.main.CacheItem(this);

			_tile = GetComponent<BorderedTile>();

			if (!Sr)
			{
				Sr = GetComponentInChildren<SpriteRenderer>();
			}
		}

		private void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		#endregion

		#region Immovable virtual

		public override Chip GetChip()
		{
			return slot.GetChip();
		}

		/// <summary>
		/// The slot must be assigned before this runs. Chip flags are saved only if a chip is
		/// present now, and on breaking they are restored onto whatever chip the slot then holds.
		/// </summary>
		public override void Initialize()
		{
			// Remember event count for action analysis
			eventCountBorn = SessionAssistant.EventCount;

			// Remember this slot is block for make it filled (check dead potential move)
			FieldAssistant.main.field.honey[slot.x, slot.y] = 1;

			// Remember slot gravity & lock
			_prevSlotGravity = slot.gravity;
			_prevSlotLocked = slot.locked;

			// Block chip falling & other actions
			slot.gravity = false;
			slot.locked = true;

			// Remember & set chip lock swap after
			if (slot.GetChip())
			{
				_prevChipLockSwap = slot.GetChip().LockSwap;
				_prevChipLockMatch = slot.GetChip().LockMatch;
				_prevChipLockReplace = slot.GetChip().LockReplace;

				slot.GetChip().LockSwap = true;
				slot.GetChip().LockMatch = true;
				slot.GetChip().LockReplace = true;
			}

			// Initialization and set spcecial sprite
			if (sprites.Length > 0)
			{
				// The integer Random.Range excludes its upper bound, so the index always falls
				// inside the array.
				Sr.sprite = sprites[Random.Range(0, sprites.Length)];
			}

			SetLockPower(LockPower);

			// Check borders
			DetectBorders();
		}

		#endregion

		private void Update()
		{
			if (_prevChangesId != SessionAssistant.main.changes)
			{
				_prevChangesId = SessionAssistant.main.changes;
				_updateBorders = true;
			}

			if (_updateBorders && Time.time > _nextUpdateTime)
			{
				_updateBorders = false;
				// Throttles redraws: a change seen at time 1.0 schedules DetectBorders for about
				// 1.1, and changes before 1.2 only set the flag again.
				_nextUpdateTime = Time.time + 0.2f;

				InvokeHelper.Invoke(DetectBorders, 0.1f);
			}
		}

		public void SetLockPower(int power)
		{
			LockPower = Mathf.Max(0, power);

			if (LockPower > 0)
			{
				if (topSr == null)
				{
					topSr = Utils.CreateChildSprite(transform, "TopSr", Sr.sortingOrder + 4);
				}

				// Lock level N uses lockSprites[N - 1], so power 2 shows lockSprites[1]; the array
				// needs at least as many entries as the highest power used.
				topSr.sprite = lockSprites[LockPower - 1];
			}
			else if (topSr)
			{
				Destroy(topSr);
			}
		}

		#region IExplodable impl

		public bool ProcessExplodeIn()
		{
			NearCrushFunction();
			return true;
		}

		#endregion

		#region IMatchable impl

		public bool ProcessMatchNear(int nearId)
		{
			NearCrushFunction();
			return true;
		}

		/// <summary>
		/// Both the explosion and the near-match handlers end here, so either kind of hit costs one
		/// lock level.
		/// </summary>
		private void NearCrushFunction()
		{
			// Crash after last lock level
			if (LockPower <= 0)
			{
				var crashObj = ContentAssistant.main.GetItem("HoneyCrush");
				crashObj.transform.position = transform.position;

				// Return slot gravity & lock
				slot.gravity = _prevSlotGravity;
				slot.locked = _prevSlotLocked;

				if (slot.GetChip())
				{
					slot.GetChip().LockSwap = _prevChipLockSwap;
					slot.GetChip().LockMatch = _prevChipLockMatch;
					slot.GetChip().LockReplace = _prevChipLockReplace;
				}

				// Clear honey slot
				FieldAssistant.main.field.honey[slot.x, slot.y] = 0;

				// Add collect
				var logic = SessionAssistant.logic;
				logic.Collect(new CollectItemData
				{
					id = 16,
					item = transform,
					bornPos = transform.position,
					prefabName = "FlyHoney",
				});

				Destroy(gameObject);
			}
			else
			{
				SetLockPower(LockPower - 1);

				var crashObj = ContentAssistant.main.GetItem("RopeCrush");
				crashObj.transform.position = transform.position;
			}
		}

		#endregion

		#region Borders

		private void DetectBorders()
		{
			if (!slot)
			{
				return;
			}

			foreach (var item in Utils.DirMap)
			{
				var dir = item.Value;

				var edge = FieldAssistant.main.GetSlot(slot.x + dir[0], slot.y + dir[1]);

				// A side is marked true when the neighbour is off the field or has no honey, i.e.
				// where this tile's border faces outward.
				_tile.Env[item.Key] = edge == null || edge.GetHoney() == null;
			}

			_tile.UpdateState();
		}

		#endregion
	}
}
