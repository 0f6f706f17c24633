/*
 * A board piece that fills a progress bar each time it is matched, matched next to, or hit by an
 * accepted explosion. When the count reaches _interactLimit, ShotRoutine fires up to
 * soapBubbleSpawnCount effects at random qualifying slots, staggered by _interval. Each
 * SpawnBubble coroutine reserves its slot in SoapBubblesBottleMiniLogic and bans it in
 * BlacklistModule right away. When the flight lands, it lifts both and adds a SoapBubbleAbility to
 * the chip in that slot, holding the session's animate and matching counters raised meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using Core.InputModule.Handlers;
using DG.Tweening;
using Match3Engine.Abilities;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using Match3Engine.Utility;
using UnityEngine;

namespace Match3Engine
{
	public class SoapBubblesBottle : Chip
	{
		[SerializeField] private int _interactLimit = 3;
		[SerializeField] public float _flySpeed = 2.0f;
		[SerializeField] private float _interval;

		private bool _processing;
		private int _eventCounter;
		private int _interactCounter;

		public SoapBubblesBottleBar progressBar;

		[System.NonSerialized] public int soapBubbleSpawnCount;

		protected override void Awake()
		{
			base.Awake();

			FieldAssistant.main.CacheItem(this);

			progressBar.Reset();
			// The counter returns to 0 on reaching the limit, so the bar spans 0..limit-1. With a
			// limit of 3, the third hit calls Set(3), which the bar ignores as out of range, and
			// ShotRoutine later empties it.
			progressBar.MaxValue = _interactLimit - 1;
		}

		protected override void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
			base.OnDestroy();
		}

		protected override bool DoMatch(MatchInfo info)
		{
			// The inherited matching flag lets only the first direct match count. Neighbouring
			// matches below have no such guard.
			if (matching == false && destroing == false)
			{
				matching = !matching;
				Interact();
			}

			return true;
		}

		protected override bool DoMatchNear(int nearId)
		{
			Interact();
			return true;
		}

		protected override bool DoExplode(ExplosionInfo info)
		{
			// Same one-per-move-count rule for isOnce explosions as in Snowflake, but every path
			// reports true.
			if (lastMovesCount < SessionAssistant.MovesCount)
			{
				lastMovesCount = SessionAssistant.MovesCount + 1;
			}

			if (info.isOnce)
			{
				if (SessionAssistant.MovesCount < lastMovesCount)
				{
					lastMovesCount = SessionAssistant.MovesCount;
					Interact();
				}
			}
			else
			{
				Interact();
			}

			return true;
		}

		protected override bool DoClick(IHandlerVisitor visitor)
		{
			visitor.OnClick(this);
			return true;
		}

		protected override bool DoSwap(IHandlerVisitor visitor, Side swapSide)
		{
			visitor.OnSwap(this, swapSide);
			return true;
		}

		void Interact()
		{
			// Hits are dropped while a shot is being scheduled or when the session is not playing
			// or has finished.
			if (_processing == false
			    && SessionAssistant.logic.IsPlaying
			    && SessionAssistant.logic.IsFinished == false)
			{
				_interactCounter++;
				progressBar.Set(_interactCounter);

				if (_interactLimit <= _interactCounter)
				{
					_eventCounter = SessionAssistant.EventCount;
					_interactCounter = 0;
					Shot();
				}
			}
		}

		private void Shot()
		{
			if (_processing == false)
			{
				_processing = !_processing;
				StartCoroutine(ShotRoutine());
			}
		}

		private IEnumerator ShotRoutine()
		{
			yield return new WaitForSeconds(0.1f);
			// If the level finishes during this wait, the shot is abandoned and the bar is
			// emptied.
			yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.15f);
			if (SessionAssistant.logic.IsFinished)
			{
				progressBar.Set(0);
				yield break;
			}

			List<Slot> allTargetSlots = new List<Slot>();
			FieldAssistant.main.GetSlots(IsReplaceable, ref allTargetSlots);
			List<Slot> soapBubbleAbilitySlots = new List<Slot>();
			FieldAssistant.main.GetSlots(IsContainSoapBubbleAbility,ref soapBubbleAbilitySlots);

			float delay = 0;
			// Picks random slots without replacement until enough bubbles are started or no
			// candidates remain.
			for (int i = 0; i < soapBubbleSpawnCount && allTargetSlots.Count > 0 ; i++)
			{
				int ranIndex = Random.Range(0, allTargetSlots.Count);
				Slot targetSlot = allTargetSlots[ranIndex];
				allTargetSlots.RemoveAt(ranIndex);
				if (IsReplaceable(targetSlot) == false)
				{
					// Stepping i back means a slot that fails the check does not use up one of the
					// soapBubbleSpawnCount spawns.
					i--;
					continue;
				}

				StartCoroutine(SpawnBubble(targetSlot, delay));
				// Staggers launches. With _interval 0.2, three bubbles start at 0, 0.2 and 0.4
				// seconds.
				delay += _interval;
			}

			progressBar.Set(0);
			// Cleared once spawns are scheduled, not when they land. The future-slot check in
			// IsReplaceable keeps a later shot off slots still in flight.
			_processing = !_processing;
		}

		IEnumerator SpawnBubble(Slot targetSlot, float delay)
		{
			// These run before the delay, so the slot is reserved and the session sees pending
			// work while the bubble waits to launch.
			SessionAssistant.main.animate++;
			SessionAssistant.main.matching++;
			SessionAssistant.logic.GetMatch3MiniLogic<SoapBubblesBottleMiniLogic>().AddFutureAbilitySlot(targetSlot);
			var blacklist = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();
			blacklist.Ban(targetSlot);

			yield return new WaitForSeconds(delay);

			targetSlot.ShowSelection();

			Vector3[] flyPath = new[] {transform.position, targetSlot.transform.position};

			FireballFly fireball = ContentAssistant.main.GetItem<FireballFly>("SoapBubbleFlyEffect",
				flyPath[0]);
			fireball.transform.localScale = Vector3.zero;
			// _flySpeed is used directly as the path duration in seconds.
			float duration =  _flySpeed;
			var pathTween = fireball.transform
				.DOPath(flyPath, duration, PathType.Linear, PathMode.Ignore, 2, Color.red)
				.SetEase(Ease.Linear);
			var scaleTween = fireball.transform.DOScale(0.4f, 0.35f);
			
			var sequence = DOTween.Sequence();
			sequence.Append(pathTween);
			sequence.Join(scaleTween);
			
			// The scale tween runs alongside the path, so the wait lasts the longer of _flySpeed
			// and 0.35 seconds.
			yield return new WaitForSeconds(sequence.Duration(true));
			
			blacklist.Unban(targetSlot);
			targetSlot.HideSelection();
			Destroy(fireball.gameObject);
			
			var soapBubble = ContentAssistant.main.GetItem<SoapBubbleAbility>("SoapBubbleAbility");
			soapBubble.Initialize();
			// The ability goes onto whatever chip occupies the slot when the flight lands.
			targetSlot.GetChip().AddAbility(soapBubble,true);
			SessionAssistant.logic.GetMatch3MiniLogic<SoapBubblesBottleMiniLogic>().RemoveFutureAbilitySlot(targetSlot);
			
			SessionAssistant.main.matching--;
			SessionAssistant.main.animate--;
		}

		private bool IsReplaceable(Slot targetSlot)
		{
			// A slot qualifies only if its chip can be replaced, has no powerup or bonus, and the
			// session allows replacing its id. It must also have no portal, must not be a Panther,
			// Kangaroo, MushroomChip or IceMushroom, must carry no SoapBubbleAbility yet, and must
			// not be a pending target.
			System.Predicate<Slot> condition = s =>
				SessionAssistant.CanReplaceChip(s, true)
				&& s.GetChip().powerup == Chip.PowerupType.None
				&& s.GetChip().bonus == Chip.BonusType.None
				&& SessionAssistant.logic.CanReplaceItem(s.GetChip().id)
				&& !s.GetPortal()
				&& s.GetChip().GetComponent<Panther>() == null
				&& s.GetChip().GetComponent<Kangaroo>() == null
				&& !(s.GetChip() is MushroomChip)
				&& !(s.GetChip() is IceMushroom)
				&& s.GetChip().GetAbility<SoapBubbleAbility>() == null
				&& !SessionAssistant.logic.GetMatch3MiniLogic<SoapBubblesBottleMiniLogic>().ContainsFutureAbilitySlot(targetSlot);
			return condition(targetSlot);
		}

		private bool IsContainSoapBubbleAbility(Slot slot)
		{
			return slot.GetChip() !=null 
			       && slot.GetChip().GetAbility<SoapBubbleAbility>() != null;
		}

		Slot GetTargetSlot(IBlacklist<Slot> blacklist)
		{
			// Picks a random replaceable slot that is not banned in the given blacklist and holds
			// a chip with no powerup.
			return FieldAssistant.main.GetRandomSlotToReplaceChip(true,
				s => blacklist.Baned(s) == false
				     && s.GetChip()
				     && s.GetChip().powerup == Chip.PowerupType.None
				     && SessionAssistant.logic.CanReplaceItem(s.GetChip().id));
		}

		private struct Item : IWeightObject
		{
			public Item(Constants.ChipType chip, float weight)
			{
				Chip = chip;
				Weight = weight;
			}

			public Constants.ChipType Chip { get; private set; }

			public float Weight { get; private set; }
		}

		/// <summary>
		/// Sums the lengths of consecutive segments. For points (0,0,0), (3,4,0) and (3,4,2), this
		/// is 5 + 2 = 7.
		/// </summary>
		float Distance(Vector3[] array)
		{
			float distance = 0f;
			for (int i = 1; i < array.Length; i++)
			{
				distance += Vector3.Distance(array[i - 1], array[i]);
			}

			return distance;
		}
	}
}
