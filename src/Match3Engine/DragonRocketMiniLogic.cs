/*
 * Chooses the slot a dragon rocket flies at. It takes the ids of the current collect level's open
 * main tasks, asks TargetFinder for a slot holding each id in turn and picks one at random. If
 * none yields a slot, it falls back to id -1. A single reused list buffers finder results between
 * calls.
 */
using Match3Engine.DragonRocketImpl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class DragonRocketMiniLogic : LevelMiniLogic
	{
		#region Properties
		public DragonTargetFinder TargetFinder { get; private set; }
		#endregion

		#region Fields
		/// <summary>
		/// Filled by TargetFinder.Get through ref and cleared after every pick, so no results carry
		/// over into the next query.
		/// </summary>
		private List<Slot> _cacheSlotlist;
		#endregion

		#region Unity methods
		private void Awake()
		{
			_complete = true;
			_cacheSlotlist = new List<Slot>();
			TargetFinder = new DragonTargetFinder();
		}


		private void OnDestroy()
		{
			_cacheSlotlist.Clear();
			TargetFinder.Destroy();
		}
		#endregion

		#region LevelMiniLogic impl
		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			// As in Awake and ResetAll, _complete is set true after the base call has run.
			_complete = true;
		}


		public override void ResetAll()
		{
			base.ResetAll();
			_complete = true;
		}
		#endregion

		#region DragonRocketMiniLogic methods
		public Slot GetTarget(List<Slot> blacklist)
		{
			Slot slot = null;
			bool findeSlot = false;

			// Ids are tried in TaskList order, and the first one that yields a slot wins.
			List<int> targetIdlist = GetTargetIdlist();
			if (0 < targetIdlist.Count)
			{
				for (int i = 0; i < targetIdlist.Count && false == findeSlot; i++)
				{
					slot = GetTarget(targetIdlist[i], 1, blacklist, FieldAssistant.main);
					
					if (null != slot && null != slot.GetChip()) {
                        int id = slot.GetChip().id;
						if( id == 39 )
                        {
							// Специально для колбы, чтобы не разбивать ее самой собой
							int targetID = (slot.GetChip() as ColorBottle).TargetColor;
							// Replaces an id-39 target with a random slot whose chip id equals the
							// bottle's TargetColor; the second predicate accepts any chip, and
							// both skip blacklisted slots.
							slot = FieldAssistant.main.GetRandomSlot(
								(Slot s) => s.GetChip() != null && s.GetChip().id == targetID && !IsBlacklisted(blacklist, s),
								(Slot s) => s.GetChip() != null && !IsBlacklisted(blacklist, s));
						}
						// The check uses the id read before any redirect. For a chip with id 1003,
						// the target moves one slot down when a bottom slot exists outside the blacklist.
						if( (id == 1003) && slot.bottomSlot && !IsBlacklisted(blacklist, slot.bottomSlot) ) {
							slot = slot.bottomSlot;
                        }
					}

					// Специально для торта, чтобы дракон не пролетал мимо
					if (null == slot && targetIdlist[i] == 8)
					{
                        slot = FieldAssistant.main.GetRandomSlot((Slot s) => null != s.GetBlock() && !IsBlacklisted(blacklist, s), (Slot s) => null != s.GetBlock() && !IsBlacklisted(blacklist, s));
                    }

					findeSlot = slot != null;
					if (findeSlot)
					{
							break;
					}
				}
			}

			// Reached when there are no open main tasks or none of their ids produced a slot.
			if (null == slot)
			{
				slot = GetTarget(-1, 1, blacklist, FieldAssistant.main);
            }

			return slot;
		}

		private Slot GetTarget(int targetID, int count, List<Slot> blacklist, FieldAssistant field)
		{
			TargetFinder.Get(ref _cacheSlotlist, targetID, count, blacklist, field);
			Slot target;
			if (0 < _cacheSlotlist.Count)
			{
				// Random.Range with ints excludes the upper bound, so every buffered slot has an
				// equal chance.
				int index = UnityEngine.Random.Range(0, _cacheSlotlist.Count);
				target = _cacheSlotlist[index];
			}
			else
			{
				target = null;
			}

			_cacheSlotlist.Clear();
			return target;
		}

		private static bool IsBlacklisted(List<Slot> blacklist, Slot s)
		{
			// A null blacklist excludes nothing.
			return blacklist != null && blacklist.Contains(s);
		}

		private List<int> GetTargetIdlist()
		{
			List<int> list = new List<int>();

			// The list is empty when the session logic is not a CollectLevelLogic; duplicate
			// target ids are kept.
			CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
			if (logic &&
				0 < logic.TaskList.Count)
			{
				for (int i = 0; i < logic.TaskList.Count; i++)
				{
					if (logic.TaskList[i].Main &&
						!logic.TaskList[i].Complete)
					{
						list.Add(logic.TaskList[i].TargetId);
					}
				}
			}

			return list;
		}
		#endregion
	}
}
