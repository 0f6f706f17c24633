/*
 * Rainbow power-up chip. When triggered with a chip id, it strikes every eligible chip of that id
 * with lightning, one after another, then matches their slots and removes itself. Eligible targets
 * have LockMatch forced on during the animation and restored before their slots are matched. Their
 * running animations are saved and restored afterwards. The shared matching counter stays raised
 * for the whole sequence.
 */
using System.Collections;
using System.Collections.Generic;
using Core.InputModule.Handlers;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;
using Match3Engine.Memento;
namespace Match3Engine
{
	public class Rainbow : ChipBehaviour, IInputHandler
	{
		public SpriteRenderer Sr;
		public Sprite[] sprites;
		public float LightningBornDelay = 0.1f;
		public float LightningLifeTime = 1f;
		public Color LightningColor = Color.white;
		private Chip chip;
		private int _actId;
		private int birth;
		private bool _matching;
		private bool matching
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
			chip.LockMatch = true;
			chip.LockReplace = true;
			chip.powerup = Chip.PowerupType.Rainbow;
			// The event count recorded at creation lets DestroyChipFunction refuse to fire within
			// the same event that spawned the rainbow.
			birth = SessionAssistant.EventCount;
			AudioAssistant.Shot("CreateBomb");
			FieldAssistant.main.CacheItem(this);
		}

		private void OnDestroy()
		{
			matching = false;
			FieldAssistant.main.RemoveCachedItem(this);
		}

		private void Start()
		{
			// Locked from the first frame, so DestroyChipFunction declines for as long as
			// LockDestroy stays set.
			chip.LockDestroy = true;
		}

		public override Chip GetChip()
		{
			return chip;
		}

		private void DestroyChipFunction(bool notify)
		{
			// Activation needs an unlocked rainbow from an earlier event, whose previous slot
			// holds a chip with bonus 0; that chip's id picks the targets. Otherwise the request
			// is dropped and the lock is set again.
			if (chip.LockDestroy || birth == SessionAssistant.EventCount || !chip.prevSlot || !chip.prevSlot.slot || !chip.prevSlot.GetChip() || chip.prevSlot.GetChip().bonus != 0)
			{
				chip.destroing = false;
				chip.LockDestroy = true;
				return;
			}
			ActivateForChips(chip.prevSlot.GetChip().id);
		}

		public void ActivateForChips(int id)
		{
			_actId = id;
			chip.destroing = true;
			StartCoroutine(ActivateForChipsRoutine());
		}

		private IEnumerator ActivateForChipsRoutine()
		{
			matching = true;
			if (chip.parentSlot == null) { Destroy(gameObject); yield break; }
			var chipSlot = chip.parentSlot.slot;
			chip.ParentRemove();
			var px = chipSlot.x;
			var py = chipSlot.y;
			var wait_sound = new WaitForSeconds(0.3f);
			var wait_born = new WaitForSeconds(LightningBornDelay);
			var allShips = FieldAssistant.main.allChips.ToArray();
			var matchChips = new Dictionary<Chip, bool>();
			var slotList = new List<Slot>();
			var lightningList = new List<SmoothLightning>();
			var defeatList = new List<ManualPushParticleEffect>();
			var prevAnims = new Dictionary<Chip, string>();
			foreach (var ship in allShips)
			{
				if (ship == null) continue;
				if (ship.id == _actId)
				{
					var ice = ship.GetAbility<Match3Engine.Abilities.IceAbility>();
					// Skipped: chips with ice power 4 or more, ice chestnuts, and chips in slots
					// that are waiting for a chip, blocked, under honey or holding a block
					// ability.
					if (ice != null && ice.Power >= 4) continue;
					if (ship.GetAbility<Match3Engine.Abilities.IceChestnutAbility>() != null) continue;
					if (!ship.parentSlot || !ship.parentSlot.slot || ship.parentSlot.slot.waitChip || ship.parentSlot.slot.GetBlock()
						|| ship.parentSlot.slot.GetAbility<Match3Engine.Abilities.HoneyAbility>()
						|| ship.parentSlot.slot.GetAbility<Match3Engine.Abilities.BlockAbility>()) continue;
					slotList.Add(ship.parentSlot.slot);
					// Each chip's LockMatch is stored before being forced on, so it can be put
					// back before matching.
					if (!matchChips.ContainsKey(ship))
						matchChips.Add(ship, ship.LockMatch);
					else
						matchChips[ship] = ship.LockMatch;
					ship.LockMatch = true;
				}
			}

			// Slots are ordered by descending angle from straight up as seen from the rainbow,
			// truncated to whole degrees. A slot directly below (180) is struck before one level
			// to the right (90), which comes before one directly above (0). Left and right slots
			// at equal angles tie.
			slotList.Sort((Slot a, Slot b) =>
			{
				return (int) (Vector2.Angle(Vector2.up, new Vector2(b.x - px, b.y - py))
				              - Vector2.Angle(Vector2.up, new Vector2(a.x - px, a.y - py)));
			});

			chip.artRootComponent.SetLayer("Particles");
			chip.artRootComponent.SetOrderLayer(2);
			chip.animations.PlayAppearAnimation(chip.animController);

			yield return new WaitForSeconds(0.4f);
			foreach (var s in slotList)
			{
				var currAnim = s.GetChip() ? s.GetChip().animController : null;
				if (currAnim)
				{
					// The saved name is null when nothing was playing, and a null name later stops
					// the animation instead of replaying it.
					if (!prevAnims.ContainsKey(s.GetChip()))
						prevAnims.Add(s.GetChip(), currAnim.isPlaying ? Utils.GetCurrAnimationName(currAnim) : null);
					else
						prevAnims[s.GetChip()] = currAnim.isPlaying ? Utils.GetCurrAnimationName(currAnim) : null;

					currAnim.Play("RainbowDefeat");
				}

				AudioAssistant.Shot("TileCharge");
				SmoothLightning.Create(transform, s.transform);
				ManualPushParticleEffect defeatEffect = SessionAssistant.main.Pool.Pop<ManualPushParticleEffect>("ChipDefeatEffect", new ManualPushParticleEffect.Memento()
				{
					position = s.transform.position,
					rotation = Quaternion.identity
				});
				defeatList.Add(defeatEffect);
				// Each strike waits LightningBornDelay, so n targets take about n times that
				// delay.
				yield return wait_born;
			}

			SessionAssistant.logic.CollectEnergy(1, this);
			SessionAssistant.logic.Collect(new CollectItemData() { id = 25, bornPos = transform.position, item = transform, simple = true });
			yield return wait_sound;
			AudioAssistant.Shot("RainbowCrush");
			yield return new WaitForSeconds(0.4f);

			ContentAssistant.main.GetItem("Rainbow_Boom_small", transform.position);

			yield return new WaitForSeconds(0.4f);

			foreach (var d in defeatList)
				SessionAssistant.main.Pool.Push("ChipDefeatEffect", d);

			// Restored before the slots are matched, leaving each chip's lock as it was found.
			foreach (var m in matchChips)
				if (m.Key != null)
					m.Key.LockMatch = m.Value;

			foreach (var s in slotList)
				s.ProcessMatch(true, true, false);

			// Only chips that still exist and are not being destroyed get their saved animation
			// back.
			foreach (var p in prevAnims)
				if (p.Key && !p.Key.IsDestroing)
					if (string.IsNullOrEmpty(p.Value))
						p.Key.GetComponent<Animation>().Stop();
					else
						p.Key.GetComponent<Animation>().Play(p.Value);

			chipSlot.ProcessMatchNear(chip.id);
			matching = false;
			EventManager.Notify<IRainbowHandler>((x) => x.OnRainbow(false, chipSlot));
			EventManager.Notify<IJellyEventHandler>((n) => n.OnChipDestroy(chipSlot));
			Destroy(gameObject);
		}

		private void FadeLightning(SmoothLightning lightning)
		{
			if (lightning) lightning.Fade();
		}

		public void OnPointerDown(IHandlerVisitor visitor)
		{
		}

		public void OnPointerUp(IHandlerVisitor visitor)
		{
		}

		public void OnPointerClick(IHandlerVisitor visitor)
		{
			visitor.OnClick(this);
		}

		public void OnPointerSwap(IHandlerVisitor visitor, Side swapSide)
		{
		}

		public void OnPointerMove(IHandlerVisitor visitor, Vector3 position)
		{
		}
	}
}
