/*
 * Runs player input while the glove booster is active, letting the player force a swap of two
 * neighbouring chips. Taps on most field objects resolve to the slot under them and go through
 * OnClick(Slot, string), which keeps the highlighted slot in _selectedSlot; a second tap on an
 * orthogonal neighbour, or a swipe on a chip, calls ApplyGloveBoost. ApplyGloveBoost checks the
 * cooldown, the slot and the session state, then starts ApplyGloveBoosterRoutine or falls back to
 * a plain or fake swap animation. That routine locks input, plays the glove, runs
 * SwapTwoItemRoutine, consumes the booster and returns control to the default handler. The single
 * instance keeps its selection and cooldown table between uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using Match3Engine.Extension;
using Abilities = Match3Engine.Abilities;

namespace Core.InputModule.Handlers
{
	public class GloveBoosterHandlerVisitor : IHandlerVisitor
	{
		/// <summary>
		/// Seconds between spawning the glove and starting the swap.
		/// </summary>
		const float GloveEfffectDuration = 0.55f;
		/// <summary>
		/// Seconds after the swap starts before the booster is used up and the glove destroyed.
		/// </summary>
		const float PostEfffectDuration = 0.8f;

		/// <summary>
		/// Length in seconds of the position lerp in SwapTwoItemRoutine.
		/// </summary>
		const float swapDuration = 0.14f;

		/// <summary>
		/// Created on the first GetInstance call and reused after that.
		/// </summary>
		static GloveBoosterHandlerVisitor _instance;

		/// <summary>
		/// Maps each booster to the realtimeSinceStartup value at which its cooldown ends.
		/// </summary>
		Dictionary<BoosterType, float> _coolDownList;

		Slot firstSlot;
		Slot secondSlot;

		/// <summary>
		/// The highlighted slot, which also hosts both coroutines through StartCoroutine, so it
		/// must be non-null whenever a routine is started.
		/// </summary>
		Slot _selectedSlot;

		Coroutine applyGloveBoosterRoutine;
		/// <summary>
		/// Spawned glove effect, shared by both routines: SwapTwoItemRoutine moves it and
		/// ApplyGloveBoosterRoutine destroys it.
		/// </summary>
		GameObject gloveObject;

		/// <summary>
		/// Raised at the start of every ApplyGloveBoost call, before any check, so it fires even
		/// when the swap is rejected.
		/// </summary>
		public event System.Action boosterApplay;

		GloveBoosterHandlerVisitor()
		{
			_coolDownList = new Dictionary<BoosterType, float>();
		}

		public static GloveBoosterHandlerVisitor GetInstance()
		{
			if (_instance == null) {
				_instance = new GloveBoosterHandlerVisitor();
			}

			return _instance;
		}

		public void OnActivate() {}
		public void OnDeactivate() {}

		/// <summary>
		/// A selection state machine: tap to select, tap the same slot to cancel, tap a neighbour
		/// to swap, or tap elsewhere to move the selection.
		/// </summary>
		public void OnClick(Slot slot, string soundName = "")
		{
			if (_selectedSlot) {
				// Tapping the selected slot again plays the squash animation and clears the
				// selection.
				if (_selectedSlot == slot) {
					var chip = _selectedSlot.GetChip();
					if (chip != null) { 
						chip.animController.PlayAnimation("ChipTapSquash", false);
						chip.animations.PlayIdleAnimation(chip.animController, true);
					}
					DeselectSelectedSlot();
				} else if (_selectedSlot.SwapUnlocked() && _selectedSlot.GetChip() && _selectedSlot.GetChip().SwapUnlocked()) {
					// Returns the direction the selected chip must move: if the tapped slot's
					// topSlot holds it, the result is Bottom.
					var swapSide = GetSwapSide(slot, _selectedSlot.GetChip());

					if (swapSide != Side.Null) {
						// ProcessFirstMove runs as the callback only after the booster has been
						// consumed.
						ApplyGloveBoost(_selectedSlot.GetChip(), swapSide, SessionAssistant.logic.ProcessFirstMove);
					} else {
						// The tapped slot is not a neighbour, so the selection moves there if it
						// holds a swappable chip.
						if (slot.SwapUnlocked() && slot.GetChip() && slot.GetChip().SwapUnlocked()) {
							_selectedSlot.HideSelection();
							_selectedSlot = slot;
							_selectedSlot.ShowSelection();
							AudioAssistant.Shot(soundName);
						} else {
							DeselectSelectedSlot();
						}
					}
				} else if (slot.SwapUnlocked() && slot.GetChip() && slot.GetChip().SwapUnlocked()) {
					_selectedSlot.HideSelection();
					_selectedSlot = slot;
					_selectedSlot.ShowSelection();
					AudioAssistant.Shot(soundName);
				} else {
					DeselectSelectedSlot();
				}
			} else {
				// With nothing selected, only a slot with an unlocked chip can be selected.
				if (slot.SwapUnlocked() && slot.GetChip() && slot.GetChip().SwapUnlocked()) {
					_selectedSlot = slot;
					_selectedSlot.ShowSelection();
					AudioAssistant.Shot(soundName);
				}
			}
		}

		#region Chips

		/// <summary>
		/// Object handlers pass the object's slot, so tapping an item acts like tapping its slot.
		/// </summary>
		public void OnClick(Chip chip) { OnClick(chip.parentSlot.slot, string.Empty); }

		#endregion

		#region Riddles

		public void OnClick(RiddleBox box) { OnClick(box.parentSlot.slot, string.Empty); }

		#endregion

		#region Reals

		public void OnClick(ColoredItem coloredItem) { OnClick(coloredItem.parentSlot.slot, string.Empty); }

		public void OnClick(Bomb bomb) { OnClick(bomb.parentSlot.slot, string.Empty); }

		public void OnClick(RainbowChip rainbow) { OnClick(rainbow.parentSlot.slot, string.Empty); }

		public void OnClick(SwapRocket rocket) { OnClick(rocket.parentSlot.slot, string.Empty); }

		public void OnClick(MushroomChip chip) { OnClick(chip.parentSlot.slot, string.Empty); }

		#endregion

		#region Obstacles

		/// <summary>
		/// Abilities expose grid coordinates rather than a slot, so the slot is looked up on the
		/// field.
		/// </summary>
		public void OnClick(Abilities.LockAbility locker) {
			var lockerSlot = FieldAssistant.main.GetSlot(locker.X, locker.Y);
			OnClick(lockerSlot, string.Empty);
		}

		public void OnClick(Abilities.HoneyAbility ability) {
			var opanaSlot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
			OnClick(opanaSlot, string.Empty);
		}

		public void OnClick(BlockChip block) {
			var blockSlot = FieldAssistant.main.GetSlot(block.X, block.Y);
			OnClick(blockSlot, string.Empty);
		}

		public void OnClick(Block block) { OnClick(block.slot, string.Empty); }
		public void OnClick(Stone stone) { OnClick(stone.slot, string.Empty); }
		/// <summary>
		/// Empty handlers ignore the tap and leave the selection as it is.
		/// </summary>
		public void OnClick(ColorBottle bottle) {}
		public void OnClick(Flowerbed flowerbed) { OnClick(flowerbed.slot, string.Empty); }
		public void OnClick(Lawnmower lawnmower) {}
		public void OnClick(BerriesBush bush) { OnClick(bush.slot, string.Empty); }
		public void OnClick(AutoFeeder autoFeeder) { OnClick(autoFeeder.parentSlot.slot, string.Empty); }
		public void OnClick(MultiBlock mBlock) { OnClick(mBlock.slot, string.Empty); }

		public void OnClick(Pumpkin pumpkin) {
			var slot = FieldAssistant.main.GetSlot(pumpkin.X, pumpkin.Y);
			OnClick(slot, string.Empty);
		}

		public void OnClick(Abilities.IceAbility ability) {}

		public void OnClick(Abilities.SoapBubbleAbility ability) {
			var opanaSlot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
			OnClick(opanaSlot, string.Empty);
		}
		public void OnClick(ToyBox box) { OnClick(box.parentSlot.slot, string.Empty); }
		public void OnClick(Snowflake snowflake) { OnClick(snowflake.parentSlot.slot, string.Empty); }
		public void OnClick(ColorBall ball) { OnClick(ball.parentSlot.slot, string.Empty); }
		public void OnClick(HeartBox box) { OnClick(box.parentSlot.slot, string.Empty); }

		public void OnClick(Panther panther) {}

		public void OnClick(Abilities.PantherTargetAbility target)
		{
			var targetSlot = FieldAssistant.main.GetSlot(target.X, target.Y);
			OnClick(targetSlot, string.Empty);
		}

		public void OnClick(Kangaroo kangaroo) {}

		public void OnClick(Abilities.KangarooTargetAbility target) {}

		public void OnClick(GroundComposite ground)
		{
			var targetSlot = FieldAssistant.main.GetSlot(ground.X, ground.Y);
			OnClick(targetSlot, string.Empty);
		}

		public void OnClick(ChipShooter shooter) { OnClick(shooter.parentSlot.slot, string.Empty); }
		public void OnClick(SoapBubblesBottle bottle) { OnClick(bottle.parentSlot.slot, string.Empty); }
		public void OnClick(FireworkBox target) { OnClick(target.parentSlot.slot, string.Empty); }
		public void OnClick(ColoredUmbrella umbrella) { OnClick(umbrella.parentSlot.slot, string.Empty); }
		public void OnClick(AcornChip acorn) { OnClick(acorn.parentSlot.slot, string.Empty); }
		public void OnClick(StatueChip statue) { OnClick(statue.parentSlot.slot, string.Empty); }
		public void OnClick(Hazelnut hazelnut) { OnClick(hazelnut.parentSlot.slot, string.Empty); }
		public void OnClick(ColorBox colorBox) { OnClick(colorBox.parentSlot.slot, string.Empty); }
		public void OnClick(ExplodingBox explodingBox) { OnClick(explodingBox.parentSlot.slot, string.Empty); }

		#endregion

		#region Swap

		static void OnHandlerSwap(IInputHandler handler, Side swapSide)
		{
		}

		public void OnSwap(Slot slot, Side swapSide) {}
		/// <summary>
		/// Swipes work only on chips in a slot; the other OnSwap overloads do nothing.
		/// </summary>
		public void OnSwap(Chip chip, Side swapSide)
		{
			if (chip.parentSlot) {
				ApplyGloveBoost(chip, swapSide, SessionAssistant.logic.ProcessFirstMove);
				// StartCoroutine runs the routine up to its first yield straight away, so
				// HideSelection there runs before this clears the selection; the routine later
				// refills _selectedSlot from the chip's slot.
				DeselectSelectedSlot();
			}
		}
		public void OnSwap(RiddleBox box, Side swapSide) {}
		public void OnSwap(ColoredItem coloredItem, Side swapSide) {}
		public void OnSwap(Bomb bomb, Side swapSide) {}
		public void OnSwap(SwapRocket swapRocket, Side swapSide) {}
		public void OnSwap(MushroomChip chip, Side swapSide) {}
		public void OnSwap(Abilities.LockAbility locker, Side swapSide) {}
		public void OnSwap(Abilities.HoneyAbility honey, Side swapSide) {}
		public void OnSwap(Abilities.BlockAbility block, Side swapSide) {}
		public void OnSwap(Block block, Side swapSide) {}
		public void OnSwap(Stone stone, Side swapSide) {}
		public void OnSwap(ColorBottle bottle, Side swapSide) {}
		public void OnSwap(Flowerbed flowerbed, Side swapSide) {}
		public void OnSwap(Lawnmower lawnmower, Side swapSide) {}
		public void OnSwap(BerriesBush bush, Side swapSide) {}
		public void OnSwap(MultiBlock mBlock, Side swapSide) {}
		public void OnSwap(ChipShooter shooter, Side swapSide) {}
		public void OnSwap(SoapBubblesBottle bottle, Side swapSide) {}
		#endregion
		
		void ApplyGloveBoost(Chip swappedChip, Side swapSide, UnityEngine.Events.UnityAction callback)
		{
			EventHelper.SafeCall(boosterApplay);
			// If the cooldown is running, the slot is unavailable or the session can't wait,
			// nothing happens apart from the event above.
			if (!CoolDown(BoosterType.Glove)
				&& AvailableSlot(swappedChip.parentSlot.slot)
				&& SessionAssistant.main.CanIWait())
			{
				if (swappedChip.SwapUnlocked() && swappedChip.parentSlot.slot.SwapUnlocked()) {

					// The neighbouring slot on swapSide, taken through the slot's indexer.
					var targetSlot = swappedChip.parentSlot[swapSide];
					
					if (targetSlot && targetSlot.SwapUnlocked()) {
						var targetChip = targetSlot.GetChip();
						if (targetChip) {
							if (targetChip.SwapUnlocked()) {
								// Makes sure a coroutine host exists when the swap starts from a
								// swipe with nothing selected.
								if(_selectedSlot == null)
								{
									_selectedSlot = swappedChip.parentSlot.slot;
								}
								_selectedSlot.StartCoroutine(ApplyGloveBoosterRoutine(swappedChip, targetChip, swapSide, callback));
							} else {
								// A locked neighbour chip gets only the fake swap animation, and
								// no booster is consumed.
								AnimationAssistant.main.FakeSwapHandler(swappedChip, swapSide);
								DeselectSelectedSlot();
							}
						} else {
							// An empty neighbour slot gets an ordinary move, and no booster is
							// consumed.
							AnimationAssistant.main.SwapChipsHandler(swappedChip, targetSlot, swapSide);
							DeselectSelectedSlot();
						}
					} else {
						AnimationAssistant.main.FakeSwapHandler(swappedChip, swapSide);
						DeselectSelectedSlot();
					}
				}
			}
		}

		void SelectSlot(Slot slot)
		{
			if (slot.SwapUnlocked() && slot.GetChip() && slot.GetChip().SwapUnlocked()) {
				slot.ShowSelection();
				AudioAssistant.Shot("TapTiles");
			}
			DeselectSelectedSlot();
		}

		/// <summary>
		/// Safe to call repeatedly; it does nothing when nothing is selected.
		/// </summary>
		public void DeselectSelectedSlot(){		
			if (_selectedSlot != null) 
			{
				_selectedSlot.HideSelection();
				_selectedSlot = null;
			}
		}

		private IEnumerator ApplyGloveBoosterRoutine(Chip swappedChip, Chip targetChip, Side swapSide, UnityEngine.Events.UnityAction callback)
		{
			// Input lock and the animate counter are held for the whole routine and released in
			// the final steps.
			ControlAssistant.LockInput();
			SessionAssistant.main.animate++;
			MonoSingleton<HUDController>.Instance.gloveButton.button.interactable = false;
			// 1.4 s is longer than the routine's 0.55 + 0.8 = 1.35 s of waits: starting at t = 10,
			// CoolDown stays true until t = 11.4, so ApplyGloveBoost rejects any further glove
			// call while this routine runs.
			SetCoolDown(BoosterType.Glove, 1.4f);
			_selectedSlot.HideSelection();
			gloveObject = ContentAssistant.main.GetItem("Glove", swappedChip.transform.position);
			Animator gloveAnimator = gloveObject.GetComponentInChildren<Animator>();
			MonoSingleton<HUDController>.Instance.gloveButton.SwitchTaskPanel();
			yield return new WaitForSeconds(GloveEfffectDuration);
			SessionAssistant.EventCount++;
			// Restores the host slot if a caller cleared the selection after the routine started.
			if(_selectedSlot == null)
			{
				_selectedSlot = swappedChip.parentSlot.slot;
			}
			gloveAnimator.SetTrigger("drop");
			// Runs at the same time as the wait below, and the 0.8 s covers its 0.14 s lerp plus
			// the 0.2 s pause before the glove is destroyed.
			_selectedSlot.StartCoroutine(SwapTwoItemRoutine(swappedChip, targetChip, swapSide));

			yield return new WaitForSeconds(PostEfffectDuration);

			MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Glove, _selectedSlot);
			if (callback != null)
			{
				callback();
			}
			MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Glove);
			// Hands input back to the default handler so later taps act normally.
			ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
			DeselectSelectedSlot();
			SessionAssistant.main.animate--;
			MonoSingleton<HUDController>.Instance.gloveButton.Refresh();
			UnityEngine.Object.Destroy(gloveObject);
			ControlAssistant.UnlockInput();
		}

		/// <summary>
		/// Animates two chips trading places and the glove following, then swaps their slot
		/// ownership.
		/// </summary>
		private IEnumerator SwapTwoItemRoutine(Chip swappedChip, Chip targetChip, Side swapSide)
		{
			string swapAnimation = AnimationAssistant.main.GetSwapAnimation(swapSide);
			string swapAnimationOposite = AnimationAssistant.main.GetSwapAnimationOposite(swapSide);
			swappedChip.animController.PlayAnimation(swapAnimation, queue: false);
			targetChip.animController.PlayAnimation(swapAnimationOposite, queue: false);
			// Both chips are flagged as swapping until their slots are reassigned at the end.
			swappedChip.swappingState = targetChip.swappingState = true;
			swappedChip.swappingAnim = targetChip.swappingAnim = true;
			AnimationAssistant.main.ShowSwapEffect(swappedChip.transform.position, swapSide);

			var slotA = swappedChip.parentSlot;
			var slotB = targetChip.parentSlot;
			var posA = slotA.transform.position;
			var posB = slotB.transform.position;

			// Both slots wait for a chip until SetChip runs below.
			slotA.slot.waitChip = slotB.slot.waitChip = true;
			float progress = 0f;

			// Linear interpolation by elapsed time: at progress 0.07 the chips are halfway; the
			// last frame may stop short of 1, so the positions are snapped afterwards.
			while (progress < swapDuration) {
				swappedChip.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				targetChip.transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
				gloveObject.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				progress += Time.deltaTime;
				yield return null;
			}

			swappedChip.transform.position = posB;
			targetChip.transform.position = posA;
			gloveObject.transform.position = posB;
			swappedChip.movementID = SessionAssistant.main.GetMovementID();
			targetChip.movementID = SessionAssistant.main.GetMovementID();
			yield return new WaitForSeconds(0.2f);
			// Crossed assignment: slot B receives the moved chip and slot A the target chip.
			slotB.SetChip(swappedChip);
			slotA.SetChip(targetChip);
			swappedChip.swappingState = targetChip.swappingState = false;
			swappedChip.swappingAnim = targetChip.swappingAnim = false;
			slotA.slot.waitChip = slotB.slot.waitChip = false;
		}

		private bool DefaultItemAction(Slot slot)
		{
			return slot.ProcessBooster(BoosterType.Hammer);
		}

		/// <summary>
		/// A slot is refused if it has an obstacle, if it is a transporter with no real chip, or if
		/// it holds a WaterNomadChip at stage 0.
		/// </summary>
		private bool AvailableSlot(Slot slot)
		{
			var chip = slot.GetChip();
			if (slot.GetObstacle()) {
				return false;
			}
			if (slot.GetTransporter()) {
				if(chip == null || chip.chipType == "Empty")
				{
					return false;
				}
			}
			if (chip != null && chip.GetComponent<WaterNomadChip>() != null && chip.GetComponent<WaterNomadChip>().GetStage() == 0) {
				return false;
			}

			return true;
		}

		private void SetCoolDown(BoosterType booster, float coolDownSec)
		{
			var targetTime = Time.realtimeSinceStartup + coolDownSec;
			if (_coolDownList.ContainsKey(booster)) {
				_coolDownList[booster] = targetTime;
			} else {
				_coolDownList.Add(booster, targetTime);
			}
		}

		private bool CoolDown(BoosterType booster)
		{
			return _coolDownList.ContainsKey(booster) && Time.realtimeSinceStartup <= _coolDownList[booster];
		}

		private Side GetSwapSide(Slot target, Chip swapedChip)
		{
			if (target.topSlot && target.topSlot.GetChip() == swapedChip) {
				return Side.Bottom;
			}

			if (target.bottomSlot && target.bottomSlot.GetChip() == swapedChip) {
				return Side.Top;
			}

			if (target.rightSlot && target.rightSlot.GetChip() == swapedChip) {
				return Side.Left;
			}

			if (target.leftSlot && target.leftSlot.GetChip() == swapedChip) {
				return Side.Right;
			}

			return Side.Null;
		}
	}
}
