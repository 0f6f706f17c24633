/*
 * Applies the cross-rocket booster when the player clicks a field item. Every supported click is
 * reduced to a slot, and the booster runs only when it is off cooldown, the slot passes
 * AvailableSlot and the session can wait. A coroutine then shows the booster effect and sends four
 * rockets in four directions from that slot, exploding each slot they reach. It also runs the slot
 * or rainbow action and the first-move callback, then hands input back to the default handler. The
 * single shared instance keeps the cooldown times and the count of rockets still in flight; swaps
 * and some item types are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;
using UnityEngine.Events;

namespace Core.InputModule.Handlers
{
	public class CrossRocketBoosterHandlerVisitor : IHandlerVisitor
	{
		private const float CrossRocketEfffectDuration = 0.85f;

		private const float PostEfffectDuration = 0.2f;

		private const float flyDuration = 0.1f;

		private const float speed = 16f;

		private const float waitDestroyTime = 2.5f;

		/// <summary>
		/// Count of rocket coroutines still travelling. It goes up at the start of MoveFlyObject
		/// and down once that rocket's last explosion is done, and the routine waits for it to
		/// return to zero.
		/// </summary>
		private int flyingObjects;
		
		private static CrossRocketBoosterHandlerVisitor _instance;

		/// <summary>
		/// Maps each booster to the Time.realtimeSinceStartup value until which it stays blocked.
		/// </summary>
		private Dictionary<BoosterType, float> _coolDownList;

		public event Action boosterApplay;

		private CrossRocketBoosterHandlerVisitor()
		{
			_coolDownList = new Dictionary<BoosterType, float>();
		}

		/// <summary>
		/// Lazily creates the one instance, so every caller shares the same cooldown map and rocket
		/// counter.
		/// </summary>
		public static CrossRocketBoosterHandlerVisitor GetInstance()
		{
			if (_instance == null)
			{
				_instance = new CrossRocketBoosterHandlerVisitor();
			}

			return _instance;
		}

		public void OnActivate()
		{
		}

		public void OnDeactivate()
		{
		}

		/// <summary>
		/// Target types that have a slot end up here, so a click on any of them fires rockets from
		/// that slot and lets the slot process the booster itself.
		/// </summary>
		public void OnClick(Slot slot, string soundName = "")
		{
			ApplyCrossRocketBoost(
				slot,
				() => DefaultItemAction(slot),
				SessionAssistant.logic.ProcessFirstMove);
		}

		public void OnClick(Chip chip)
		{
			OnClick(chip.parentSlot.slot);
		}

		public void OnClick(RiddleBox box)
		{
			OnClick(box.parentSlot.slot);
		}

		public void OnClick(ColoredItem coloredItem)
		{
			OnClick(coloredItem.parentSlot.slot);
		}

		public void OnClick(Bomb bomb)
		{
			OnClick(bomb.parentSlot.slot);
		}

		/// <summary>
		/// A rainbow chip is collected by colour through RainbowAttack instead of going through the
		/// slot's booster processing.
		/// </summary>
		public void OnClick(RainbowChip rainbow)
		{
			Slot slot = rainbow.parentSlot.slot;
			ApplyCrossRocketBoost(
				slot,
				() => RainbowAttack(rainbow),
				SessionAssistant.logic.ProcessFirstMove);
		}

		public void OnClick(SwapRocket rocket)
		{
		}

		public void OnClick(MushroomChip chip)
		{
		}

		public void OnClick(Match3Engine.Abilities.LockAbility locker)
		{
			var slot = FieldAssistant.main.GetSlot(locker.X, locker.Y);
			OnClick(slot);
		}

		public void OnClick(Match3Engine.Abilities.HoneyAbility ability)
		{
			var slot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
			OnClick(slot);
		}

		public void OnClick(BlockChip block)
		{
			var slot = FieldAssistant.main.GetSlot(block.X, block.Y);
			OnClick(slot);
		}

		public void OnClick(Block block)
		{
			OnClick(block.slot);
		}

		public void OnClick(Stone stone)
		{
			OnClick(stone.slot);
		}

		public void OnClick(ColorBottle bottle)
		{
		}

		public void OnClick(Flowerbed flowerbed)
		{
			OnClick(flowerbed.slot);
		}

		public void OnClick(Lawnmower lawnmower)
		{
		}

		public void OnClick(BerriesBush bush)
		{
			OnClick(bush.slot);
		}

		public void OnClick(AutoFeeder autoFeeder)
		{
			OnClick(autoFeeder.parentSlot.slot);
		}

		public void OnClick(MultiBlock mBlock)
		{
			OnClick(mBlock.slot);
		}

		public void OnClick(Pumpkin pumpkin)
		{
			var slot = FieldAssistant.main.GetSlot(pumpkin.X, pumpkin.Y);
			OnClick(slot);
		}

		public void OnClick(Match3Engine.Abilities.IceAbility ability)
		{
			var slot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
			OnClick(slot);
		}

		public void OnClick(Match3Engine.Abilities.SoapBubbleAbility ability)
		{
			var slot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
			OnClick(slot);
		}

		public void OnClick(ToyBox box)
		{
			OnClick(box.parentSlot.slot);
		}

		public void OnClick(Snowflake snowflake)
		{
			OnClick(snowflake.parentSlot.slot);
		}

		public void OnClick(ColorBall ball)
		{
			OnClick(ball.parentSlot.slot);
		}

		public void OnClick(HeartBox box)
		{
			OnClick(box.parentSlot.slot);
		}

		public void OnClick(Panther panther)
		{
		}

		public void OnClick(Match3Engine.Abilities.PantherTargetAbility target)
		{
		}

		public void OnClick(Kangaroo kangaroo)
		{
		}

		public void OnClick(Match3Engine.Abilities.KangarooTargetAbility target)
		{
		}

		public void OnClick(GroundComposite ground)
		{
			var slot = FieldAssistant.main.GetSlot(ground.X, ground.Y);
			OnClick(slot);
		}

		public void OnClick(ChipShooter shooter)
		{
			OnClick(shooter.parentSlot.slot);
		}

		public void OnClick(SoapBubblesBottle bottle)
		{
			OnClick(bottle.parentSlot.slot);
		}

		public void OnClick(FireworkBox target)
		{
			OnClick(target.parentSlot.slot);
		}

		public void OnClick(ColoredUmbrella umbrella)
		{
			OnClick(umbrella.parentSlot.slot);
		}

		public void OnClick(AcornChip acorn)
		{
			OnClick(acorn.parentSlot.slot);
		}

		public void OnClick(StatueChip statue)
		{
			OnClick(statue.parentSlot.slot);
		}

		public void OnClick(Hazelnut hazelnut)
		{
			OnClick(hazelnut.parentSlot.slot);
		}

		public void OnClick(ColorBox colorBox)
		{
			OnClick(colorBox.parentSlot.slot);
		}

		public void OnClick(ExplodingBox explodingBox)
		{
			OnClick(explodingBox.parentSlot.slot);
		}

		public void OnSwap(Slot slot, Side swapSide)
		{
		}

		public void OnSwap(Chip chip, Side swapSide)
		{
		}

		public void OnSwap(RiddleBox box, Side swapSide)
		{
		}

		public void OnSwap(ColoredItem coloredItem, Side swapSide)
		{
		}

		public void OnSwap(Bomb bomb, Side swapSide)
		{
		}

		public void OnSwap(SwapRocket swapRocket, Side swapSide)
		{
		}

		public void OnSwap(MushroomChip chip, Side swapSide)
		{
		}

		public void OnSwap(Match3Engine.Abilities.LockAbility locker, Side swapSide)
		{
		}

		public void OnSwap(Match3Engine.Abilities.HoneyAbility honey, Side swapSide)
		{
		}

		public void OnSwap(Match3Engine.Abilities.BlockAbility block, Side swapSide)
		{
		}

		public void OnSwap(Block block, Side swapSide)
		{
		}

		public void OnSwap(Stone stone, Side swapSide)
		{
		}

		public void OnSwap(ColorBottle bottle, Side swapSide)
		{
		}

		public void OnSwap(Flowerbed flowerbed, Side swapSide)
		{
		}

		public void OnSwap(Lawnmower lawnmower, Side swapSide)
		{
		}

		public void OnSwap(BerriesBush bush, Side swapSide)
		{
		}

		public void OnSwap(MultiBlock mBlock, Side swapSide)
		{
		}

		public void OnSwap(ChipShooter shooter, Side swapSide)
		{
		}

		public void OnSwap(SoapBubblesBottle bottle, Side swapSide)
		{
		}
		
		private void ApplyCrossRocketBoost(Slot slot, Func<bool> itemAction, UnityAction callback)
		{
			// Raised before the checks, so subscribers hear of every attempt, including ones that
			// are then rejected.
			EventHelper.SafeCall(boosterApplay);
			if (!CoolDown(BoosterType.CrossRocket) && AvailableSlot(slot) &&
			    SessionAssistant.main.CanIWait())
			{
				slot.StartCoroutine(ApplyCrossRocketBoosterRoutine(slot, itemAction, callback));
			}
		}

		private IEnumerator ApplyCrossRocketBoosterRoutine(Slot slot, Func<bool> itemAction, UnityAction callback)
		{
			// Input stays locked and the animate counter stays raised until after the post-effect
			// wait below. The two are released as a pair in the same order they are taken.
			ControlAssistant.LockInput();
			SessionAssistant.main.animate++;
			MonoSingleton<HUDController>.Instance.crossRocketButton.button.interactable = false;
			CrossRocketBooster crossRocketMain = ContentAssistant.main.GetItem("CrossRocket", slot.transform.position).GetComponent<CrossRocketBooster>();
			
			// The cooldown starts before the 0.85 s effect wait. For example, started at t = 10 s
			// it blocks new clicks until t = 11.4 s of real time, so timeScale has no effect on
			// it.
			SetCoolDown(BoosterType.CrossRocket, 1.4f);
			MonoSingleton<HUDController>.Instance.crossRocketButton.SwitchTaskPanel();
			
			yield return new WaitForSeconds(CrossRocketEfffectDuration);
			SessionAssistant.EventCount++;
			AudioAssistant.Shot("swap_rocket_fly");
			MonoSingleton<HUDController>.Instance.ProgressPanelTrans.ForceShowElement(flyDuration);
			// Rocket i gets direction (MoveDirection)i, so the order of rockets and rocketsTrail
			// must match the order of the enum values. StartCoroutine runs each MoveFlyObject up
			// to its first yield, so flyingObjects is already 4 before the wait below checks it.
			for (int i = 0; i < 4; i++)
			{
				crossRocketMain.rocketsTrail[i].SetActive(true);
				slot.StartCoroutine(MoveFlyObject(crossRocketMain.rockets[i], slot, (MoveDirection)i));
			}
			// The bool returned by the item action is not used here.
			itemAction.Invoke();
			if (callback != null)
			{
				callback();
			}

			MonoSingleton<GameController>.Instance.UseBooster(BoosterType.CrossRocket, slot);
			// Waits for the last rocket to report completion before the booster is deselected and
			// control returns to the default handler.
			yield return Utils.WaitFor(() => flyingObjects == 0, flyDuration);

			MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.CrossRocket);
			ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
			
			yield return new WaitForSeconds(PostEfffectDuration);
			MonoSingleton<HUDController>.Instance.crossRocketButton.button.interactable = true;
			MonoSingleton<HUDController>.Instance.crossRocketButton.Refresh();
			
			SessionAssistant.main.animate--;
			ControlAssistant.UnlockInput();
			
			// Rockets still fly off-screen after flyingObjects reaches zero. That leg is 20 units
			// at speed 16, about 1.25 s, so the effect object is destroyed only after this longer
			// wait.
			yield return new WaitForSeconds(waitDestroyTime);
			UnityEngine.Object.Destroy(crossRocketMain.gameObject);
		}

		/// <summary>
		/// Hops slot by slot with GetNextSlot and explodes a slot only after arriving there. The
		/// starting slot is never exploded here, because the item action handles it. When the start
		/// has no neighbour in that direction, nothing explodes and the rocket just flies off.
		/// </summary>
		private IEnumerator MoveFlyObject(GameObject obj, Slot slot, MoveDirection dir)
		{
			flyingObjects++;
			Slot lastSlot = slot;
			Slot nextSlot = GetNextSlot(lastSlot, dir);
			while (nextSlot != null)
			{
				yield return MoveTo(obj, nextSlot.transform.position);
				lastSlot = nextSlot;
				nextSlot = GetNextSlot(lastSlot, dir);
				if (nextSlot != null)
				{
					lastSlot.ProcessExplode(new ExplosionInfo(Explosion.Fire, false));
					lastSlot.ShowSelection();
					lastSlot.HideSelection(1.3f, PostEfffectDuration);
				}
			}
			// The loop skips the final slot because it only explodes a slot once a further slot is
			// known. The final slot is exploded here unless the rocket never left the start.
			if (slot != lastSlot)
			{
				lastSlot.ProcessExplode(new ExplosionInfo(Explosion.Fire, false));
				lastSlot.ShowSelection();
				lastSlot.HideSelection(1.3f, PostEfffectDuration);
			}
			flyingObjects--;
			Vector3 moveDir = dir == MoveDirection.Down ? Vector3.down : (dir == MoveDirection.Up ? Vector3.up : (dir == MoveDirection.Left ? Vector3.left : Vector3.right));
			// The rocket leaves 20 units past the edge, but it already counts as finished, so the
			// routine does not wait for this leg.
			yield return MoveTo(obj, obj.transform.position + moveDir * 20f);
		}

		private IEnumerator MoveTo(GameObject obj, Vector3 position)
		{
			// Vector3.MoveTowards returns the exact target once within one step, so the equality
			// test ends the loop. At 60 fps each step is about 16/60 ≈ 0.27 units.
			while (obj.transform.position != position)
			{
				obj.transform.position = Vector3.MoveTowards(obj.transform.position, position, speed * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
		}

		private bool DefaultItemAction(Slot slot)
		{
			return slot.ProcessBooster(BoosterType.CrossRocket);
		}

		/// <summary>
		/// Rejects slots with an obstacle, transporter slots with no chip or an "Empty" chip, and
		/// slots holding a WaterNomadChip at stage 0. Anything else is accepted, including a slot
		/// with no chip and no transporter.
		/// </summary>
		private bool AvailableSlot(Slot slot)
		{
			Chip chip = slot.GetChip();
			if ((bool)slot.GetObstacle())
			{
				return false;
			}

			if ((bool)slot.GetTransporter())
			{
				if (chip == null || chip.chipType == "Empty")
				{
					return false;
				}
			}

			if (chip != null && chip.GetComponent<WaterNomadChip>() != null &&
			    chip.GetComponent<WaterNomadChip>().GetStage() == 0)
			{
				return false;
			}

			return true;
		}

		private void SetCoolDown(BoosterType booster, float coolDownSec)
		{
			// Stores an absolute expiry time rather than a duration, so CoolDown needs only one
			// comparison.
			float value = Time.realtimeSinceStartup + coolDownSec;
			if (_coolDownList.ContainsKey(booster))
			{
				_coolDownList[booster] = value;
			}
			else
			{
				_coolDownList.Add(booster, value);
			}
		}

		private bool CoolDown(BoosterType booster)
		{
			// True while the current time is at or before the stored expiry. A booster that was
			// never set is never on cooldown.
			return _coolDownList.ContainsKey(booster) && Time.realtimeSinceStartup <= _coolDownList[booster];
		}
		
		/// <summary>
		/// Scans outward along the row or column until GetSlot returns a slot, so gaps in the field
		/// are skipped. For example, moving left from x = 3 with no slot at x = 2 but one at x = 1
		/// returns the slot at x = 1. Null means the edge was reached. Up means increasing y.
		/// </summary>
		private Slot GetNextSlot(Slot currSlot, MoveDirection dir)
		{
			Slot res = null;
			switch (dir)
			{
				case MoveDirection.Left:
					for (int x = currSlot.x - 1; 0 <= x && res == null; x--)
					{
						res = FieldAssistant.main.GetSlot(x, currSlot.y);
					}
					break;

				case MoveDirection.Up:
					int height = FieldAssistant.main.field.height;
					for (int y = currSlot.y + 1; y < height && res == null; y++)
					{
						res = FieldAssistant.main.GetSlot(currSlot.x, y);
					}
					break;

				case MoveDirection.Right:
					int width = FieldAssistant.main.field.width;
					for (int x = currSlot.x + 1; x < width && res == null; x++)
					{
						res = FieldAssistant.main.GetSlot(x, currSlot.y);
					}
					break;

				case MoveDirection.Down:
					for (int y = currSlot.y - 1; 0 <= y && res == null; y--)
					{
						res = FieldAssistant.main.GetSlot(currSlot.x, y);
					}
					break;
			}

			return res;
		}
		
		private bool RainbowAttack(RainbowChip rainbow)
		{
			// Counts colour ids 0 to 6, skipping chips that are match-locked, chips with no parent
			// slot, and chips whose slot is match-locked.
			int[] colorCounts = new int[7];
			foreach (Chip allChip in FieldAssistant.main.allChips)
			{
				if (0 <= allChip.id && allChip.id < 7 && 
				    !allChip.LockMatch && allChip.parentSlot != null && !allChip.parentSlot.slot.LockMatch)
				{
					colorCounts[allChip.id]++;
				}
			}

			int collectColor = 0;
			int maxCount = 0;
			for (int i = 0; i < colorCounts.Length; i++)
			{
				// A strict greater-than keeps the first colour on ties. Counts [3,5,5,…] give
				// colour 1, and a board with no countable chips falls back to colour 0.
				if (colorCounts[i] <= maxCount)
				{
					continue;
				}

				maxCount = colorCounts[i];
				collectColor = i;
			}
			rainbow.Collect(collectColor, null);
			// Always reports success, whatever Collect does.
			return true;
		}
	}
}
