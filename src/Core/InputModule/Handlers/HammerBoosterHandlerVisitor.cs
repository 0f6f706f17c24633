/*
 * Turns a tap on a board item into a hammer strike while hammer mode is active, using one shared
 * instance. Most item overloads find the item's slot through parentSlot, a slot field or a
 * FieldAssistant lookup by X/Y, then pass it to OnClick(Slot). A rainbow chip gets its own
 * colour-collect action, and some items and every swap are ignored. ApplyHammerBoost raises
 * boosterApplay, then checks the cooldown, HammeredSlot and SessionAssistant.main.CanIWait()
 * before starting a coroutine on the slot. The coroutine locks input, writes the cooldown into the
 * instance's dictionary, plays the effects and runs the item action, then returns control to the
 * default handler and unlocks input.
 */
namespace Core.InputModule.Handlers
{
    using Match3Engine;
    using Match3Engine.ObjectPool;
    using Match3Engine.Memento;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using Core.InputModule;
    using DG.Tweening;
    using Match3Engine.Extension;

    public class HammerBoosterHandlerVisitor : IHandlerVisitor
    {
        /// <summary>
        /// Seconds between spawning the hammer object and running the crush effect and item action.
        /// </summary>
        private const float HammerEfffectDuration = 0.6f;

        /// <summary>
        /// Seconds between switching back to the default handler and destroying the hammer object,
        /// unlocking input and re-enabling the button.
        /// </summary>
        private const float PostEfffectDuration = 0.2f;

        /// <summary>
        /// Created on the first GetInstance call and reused after that, so the cooldown dictionary
        /// persists across activations.
        /// </summary>
        private static HammerBoosterHandlerVisitor _instance;

        /// <summary>
        /// Maps a booster to the Time.realtimeSinceStartup value at which its cooldown ends. This
        /// class only ever writes the Hammer entry.
        /// </summary>
        private Dictionary<BoosterType, float> _coolDownList;

        private HammerBoosterHandlerVisitor()
        {
            _coolDownList = new Dictionary<BoosterType, float>();
        }

        /// <summary>
        /// Raised at the start of every ApplyHammerBoost call, before the cooldown and slot checks,
        /// so listeners also see attempts that are then rejected.
        /// </summary>
        public event Action boosterApplay;

        public static HammerBoosterHandlerVisitor GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HammerBoosterHandlerVisitor();
            }

            return _instance;
        }

        public void OnActivate()
        {
            // do nothing            
        }

        public void OnDeactivate()
        {
            // do nothing
        }

        /// <summary>
        /// soundName is ignored. The slot processes the hammer booster itself, and ProcessFirstMove
        /// runs only if that processing reports success.
        /// </summary>
        public void OnClick(Slot slot, string soundName = "")
        {
            ApplyHammerBoost(slot, () => { return DefaultItemAction(slot); }, new UnityAction(SessionAssistant.logic.ProcessFirstMove));
        }

        public void OnClick(Chip chip)
        {
            OnClick(chip.parentSlot.slot, string.Empty);
        }

        public void OnClick(RiddleBox box)
        {
            OnClick(box.parentSlot.slot, string.Empty);
        }

        public void OnClick(ColoredItem coloredItem)
        {
            OnClick(coloredItem.parentSlot.slot, string.Empty);
        }

        public void OnClick(Bomb bomb)
        {
            OnClick(bomb.parentSlot.slot, string.Empty);
        }

        /// <summary>
        /// A rainbow chip does not use the slot's booster processing. Its action collects the most
        /// common colour and always counts as a use.
        /// </summary>
        public void OnClick(RainbowChip rainbow)
        {
            Slot targetSlot = rainbow.parentSlot.slot;

            ApplyHammerBoost(targetSlot, () => { return RainbowAttack(rainbow); }, new UnityAction(SessionAssistant.logic.ProcessFirstMove));
        }

        /// <summary>
        /// A tap here does nothing, and nothing switches the context, so hammer mode stays active.
        /// The same holds for the other empty OnClick overloads.
        /// </summary>
        public void OnClick(SwapRocket rocket)
        {
            // do nothing
        }

        public void OnClick(MushroomChip chip)
        {
            // do nothing
        }

        /// <summary>
        /// These ability targets are found by their X/Y grid position, not by a parent-slot
        /// reference.
        /// </summary>
        public void OnClick(Match3Engine.Abilities.LockAbility locker)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(locker.X, locker.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Match3Engine.Abilities.HoneyAbility ability)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(BlockChip block)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(block.X, block.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Block block)
        {
            OnClick(block.slot, string.Empty);
        }

        public void OnClick(Stone stone)
        {
            OnClick(stone.slot, string.Empty);
        }

        public void OnClick(ColorBottle bottle)
        {
            // do nothing
        }

        public void OnClick(Flowerbed flowerbed)
        {
            OnClick(flowerbed.slot, string.Empty);
        }

        public void OnClick(Lawnmower lawnmower)
        {
            // do nothing
        }

        public void OnClick(BerriesBush bush)
        {
            OnClick(bush.slot, string.Empty);
        }

        public void OnClick(AutoFeeder autoFeeder)
        {
            OnClick(autoFeeder.parentSlot.slot, string.Empty);
        }

        public void OnClick(MultiBlock mBlock)
        {
            OnClick(mBlock.slot, string.Empty);
        }

        public void OnClick(Pumpkin pumpkin)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(pumpkin.X, pumpkin.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Match3Engine.Abilities.IceAbility ability)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Match3Engine.Abilities.SoapBubbleAbility ability)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(ToyBox box)
        {
            OnClick(box.parentSlot.slot, string.Empty);
        }

        public void OnClick(Snowflake snowflake)
        {
            OnClick(snowflake.parentSlot.slot, string.Empty);
        }

        public void OnClick(ColorBall ball)
        {
            OnClick(ball.parentSlot.slot, string.Empty);
        }

        public void OnClick(HeartBox box)
        {
            OnClick(box.parentSlot.slot, string.Empty);
        }

        public void OnClick(Panther panther)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.PantherTargetAbility target)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(target.X, target.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Kangaroo kangaroo)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.KangarooTargetAbility target)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(target.X, target.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(GroundComposite ground)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(ground.X, ground.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(ChipShooter shooter)
        {
            OnClick(shooter.parentSlot.slot, string.Empty);
        }

        public void OnClick(SoapBubblesBottle bottle)
        {
            OnClick(bottle.parentSlot.slot, string.Empty);
        }

        public void OnClick(FireworkBox target)
        {
            OnClick(target.parentSlot.slot, string.Empty);
        }

        public void OnClick(ColoredUmbrella umbrella)
        {
            OnClick(umbrella.parentSlot.slot, string.Empty);
        }

        public void OnClick(AcornChip acorn)
        {
            OnClick(acorn.parentSlot.slot, string.Empty);
		}

		public void OnClick(StatueChip statue)
		{
			OnClick(statue.parentSlot.slot, string.Empty);
		}

		public void OnClick(Match3Engine.Hazelnut hazelnut)
		{
			OnClick(hazelnut.parentSlot.slot, string.Empty);
		}

		public void OnClick(ColorBox colorBox)
		{
			OnClick(colorBox.parentSlot.slot, string.Empty);
		}

		public void OnClick(ExplodingBox explodingBox)
        {
            // do nothing
        }

        /// <summary>
        /// Swipes are ignored in every overload while hammer mode is active.
        /// </summary>
        public void OnSwap(Slot slot, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Chip chip, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(RiddleBox box, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(ColoredItem coloredItem, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Bomb bomb, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(SwapRocket swapRocket, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(MushroomChip chip, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Match3Engine.Abilities.LockAbility locker, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Match3Engine.Abilities.HoneyAbility honey, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Match3Engine.Abilities.BlockAbility block, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Block block, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Stone stone, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(ColorBottle bottle, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Flowerbed flowerbed, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(Lawnmower lawnmower, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(BerriesBush bush, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(MultiBlock mBlock, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(ChipShooter shooter, Side swapSide)
        {
            // do nothing
        }

        public void OnSwap(SoapBubblesBottle bottle, Side swapSide)
        {
            // do nothing
        }

        /// <summary>
        /// Cooldown is tested first, then whether the slot may be hammered, then CanIWait. If any
        /// of them fails, nothing happens after the event. The coroutine runs on the slot
        /// component, so its lifetime follows that slot object.
        /// </summary>
        private void ApplyHammerBoost(Slot slot, Func<bool> itemAction, UnityAction callback)
        {
            EventHelper.SafeCall(boosterApplay);

            if (!CoolDown(BoosterType.Hammer) && HammeredSlot(slot) && SessionAssistant.main.CanIWait())
            {
                slot.StartCoroutine(ApplyHammerBoosterRoutine(slot, itemAction, callback));
            }
        }

		private System.Collections.IEnumerator ApplyHammerBoosterRoutine(Slot slot, Func<bool> itemAction, UnityAction callback)
		{
			// Input is locked before anything else, so no other tap reaches a handler during the
			// animation. The 1.4 s cooldown outlasts the 0.8 s of waits. For example, a strike
			// starting at t=10.0 ends near t=10.8, but CoolDown rejects new strikes until t=11.4.
			ControlAssistant.LockInput();
			SetCoolDown(BoosterType.Hammer, 1.4F);

			// The button is disabled for the whole routine and re-enabled as its last step.
			MonoSingleton<HUDController>.Instance.hammerButton.button.interactable = false;

			// The spawned object is kept in ham so it can be destroyed after the post-effect wait.
			GameObject ham = ContentAssistant.main.GetItem("Raker", slot.transform.position);

			AudioAssistant.Shot("raker_sound");
			MonoSingleton<HUDController>.Instance.hammerButton.SwitchTaskPanel();
			yield return new WaitForSeconds(HammerEfffectDuration);  // wait

			SessionAssistant.EventCount++;
			// The pooled particle effect is placed at the slot through a memento that carries the
			// position and an identity rotation.
			SessionAssistant.main.Pool.Pop("RakerCrush", new AutoPushParticleEffect.Memento() { position = slot.transform.position, rotation = Quaternion.identity });

			// The action's result alone decides whether the booster is recorded as used and the
			// callback runs. On false, neither happens, but the steps below still deselect the
			// booster and leave hammer mode.
			if (itemAction())
			{
				MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Hammer, slot);
				if (callback != null)
				{
					callback();
				}
			}

			MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);

			// The switch back to the default handler happens whether or not the action succeeded.
			ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());

			yield return new WaitForSeconds(PostEfffectDuration);  // wait

			MonoSingleton<HUDController>.Instance.hammerButton.Refresh();
			UnityEngine.Object.Destroy(ham);

			ControlAssistant.UnlockInput();

			MonoSingleton<HUDController>.Instance.hammerButton.button.interactable = true;
		}

        /// <summary>
        /// Success is whatever the slot's ProcessBooster returns for the hammer.
        /// </summary>
        private bool DefaultItemAction(Slot slot)
        {
            return slot.ProcessBooster(BoosterType.Hammer);
        }

        /// <summary>
        /// Counts chips for each id 0–6, skipping chips that are match-locked, have no parent slot,
        /// or sit in a match-locked slot. Ids outside 0–6 are skipped, which keeps the array index
        /// in range.
        /// </summary>
        private bool RainbowAttack(RainbowChip rainbow)
        {
            int[] chips = new int[7];
            for (int i = 0, n = FieldAssistant.main.allChips.Count; i < n; ++i)
            {
                Chip chip = FieldAssistant.main.allChips[i];
                if (0 <= chip.id && chip.id < 7 && !chip.LockMatch && chip.parentSlot != null && !chip.parentSlot.slot.LockMatch)
                {
                    chips[chip.id]++;
                }
            }

            int id = 0;
            int max = 0;
            // Picks the id with the strictly highest count, so the lowest id wins a tie. For
            // counts [3,5,5,0,0,0,0], max becomes 5 at id 1 and id 2 does not replace it. If no
            // chip qualifies, id stays 0.
            for (int i = 0, n = chips.Length; i < n; ++i)
            {
                if (chips[i] > max)
                {
                    max = chips[i];
                    id = i;
                }
            }

            rainbow.Collect(id, null);
            // Always reports success, so the hammer is recorded as used whatever Collect did.
            return true;
        }

        /// <summary>
        /// Returns false for a slot with an obstacle, and for a slot with a transporter whose chip
        /// is missing or of type "Empty". It also returns false when the chip has a WaterNomadChip
        /// at stage 0. Every other case returns true, including an empty slot without a
        /// transporter.
        /// </summary>
        private bool HammeredSlot(Slot slot)
        {
            Chip chip = slot.GetChip();
            // check for any obstacle
            if (slot.GetObstacle())
            {
                return false;
            }

            if (slot.GetTransporter())
            {
                if ((chip == null) || ((chip != null) && (chip.chipType == "Empty")))
                {
                    return false;
                }
            }

            if ((chip != null) && (chip.GetComponent<WaterNomadChip>() != null) && (chip.GetComponent<WaterNomadChip>().GetStage() == 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The end time uses real time since startup, so Time.timeScale changes do not shorten or
        /// stretch it. An existing entry is overwritten.
        /// </summary>
        private void SetCoolDown(BoosterType booster, float coolDownSec)
        {
            float coolDown = Time.realtimeSinceStartup + coolDownSec;
            if (_coolDownList.ContainsKey(booster))
            {
                _coolDownList[booster] = coolDown;
            }
            else
            {
                _coolDownList.Add(booster, coolDown);
            }
        }

        /// <summary>
        /// False for a booster that was never set, otherwise true until the current real time
        /// passes the stored end.
        /// </summary>
        private bool CoolDown(BoosterType booster)
        {
            return _coolDownList.ContainsKey(booster) && Time.realtimeSinceStartup <= _coolDownList[booster];
        }

	}
}
