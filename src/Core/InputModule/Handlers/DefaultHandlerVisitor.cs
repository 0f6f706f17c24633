/*
 * Handles taps and swaps on the match-3 board in the default input context, keeping at most one
 * selected slot between calls. A tap on a slot whose chip can be swapped selects it. A later tap
 * on a slot next to it becomes a swap of the selected chip toward that slot, and a tap on a
 * swappable slot elsewhere moves the selection there. Overloads for individual board objects
 * mostly play a tap sound or effect when nothing is selected, and otherwise forward to the slot
 * overload so the object's cell can act as a swap target. One shared instance holds the selection;
 * OnDeactivate clears it, and a tap on a swap rocket hands input to the rocket's own context.
 */
using Match3Engine;
using Match3Engine.Abilities;
using Match3Engine.Extension;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Core.InputModule.Handlers {
    /// <summary>
    /// Each board object type gets its own OnClick and OnSwap overload, so the caller picks the
    /// behaviour by the static type it passes in.
    /// </summary>
    public class DefaultHandlerVisitor : IHandlerVisitor {
        /// <summary>
        /// Created on the first GetInstance call and returned by every later call, so all callers
        /// share one selection.
        /// </summary>
        private static DefaultHandlerVisitor _instance;

        /// <summary>
        /// The slot currently highlighted as the swap source, or null when there is none. Only the
        /// slot overload of OnClick sets it, and DeselectSelectedSlot clears it along with its
        /// highlight.
        /// </summary>
        private Slot _selectedSlot;
        public Slot GetSelectedSlot {
            get {
                return _selectedSlot;
            }
        }

        /// <summary>
        /// Private, so the only way to get an instance is GetInstance.
        /// </summary>
        private DefaultHandlerVisitor() {
            _selectedSlot = null;
        }

        public static DefaultHandlerVisitor GetInstance() {
            if (_instance == null) {
                _instance = new DefaultHandlerVisitor();
            }
            return _instance;
        }

        public void OnActivate() {
            
        }

        /// <summary>
        /// Hides and drops the selection so no highlight stays on the board after this context is
        /// deactivated.
        /// </summary>
        public void OnDeactivate() {
            DeselectSelectedSlot();
        }

        /// <summary>
        /// Core tap logic that nearly every other overload forwards to. soundName plays only when a
        /// slot becomes selected or the selection moves; for example, AcornChip and Hazelnut pass
        /// their own sound names. The truthiness tests on Slot and Chip also reject a missing chip,
        /// so an empty cell is never selected.
        /// </summary>
        public void OnClick(Slot slot, string soundName = "TapTiles") {
            // With a selection, there are three outcomes: tapping the same slot again, trying a
            // swap from a selection that is still swappable, or the selection has stopped being
            // swappable.
            if (_selectedSlot) {
                // A second tap on the selected slot cancels the selection, giving the chip a
                // squash and returning it to its idle animation.
                if (_selectedSlot == slot) {
                    Chip chip = _selectedSlot.GetChip();
                    if (chip != null) {
                        chip.animController.PlayAnimation("ChipTapSquash");
                        chip.animations.PlayIdleAnimation(chip.animController);
                    }
                    DeselectSelectedSlot();
                } else if (_selectedSlot.SwapUnlocked() && _selectedSlot.GetChip() && _selectedSlot.GetChip().SwapUnlocked()) {
                    // Side.Null means the tapped slot does not border the selected one. See
                    // GetSwapSide for how a direction is derived.
                    Side side = GetSwapSide(slot, _selectedSlot.GetChip());
                    if (side != Side.Null) {
                        // OnSwap deselects by itself, so the deselect that follows finds nothing
                        // left to clear.
                        OnSwap(_selectedSlot.GetChip(), side);
                        DeselectSelectedSlot();
                    } else {
                        // The tapped slot is not adjacent. It becomes the new selection if its own
                        // chip is swappable; otherwise the selection is dropped.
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
                // With nothing selected, a tap on an unswappable slot does nothing at all: no
                // selection and no sound.
                if (slot.SwapUnlocked() && slot.GetChip() && slot.GetChip().SwapUnlocked()) {
                    _selectedSlot = slot;
                    _selectedSlot.ShowSelection();
                    AudioAssistant.Shot(soundName);
                }
            }
        }
        /// <summary>
        /// A chip tap is treated exactly like a tap on the slot that holds it.
        /// </summary>
        public void OnClick(Chip chip) {
            OnClick(chip.parentSlot.slot);
        }
        /// <summary>
        /// With nothing selected, the box only shows a poke effect. With a selection, its slot is
        /// passed on, so it can receive a swap or cancel the selection.
        /// </summary>
        public void OnClick(RiddleBox box) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento { position = box.transform.position, rotation = Quaternion.identity });
            }
            else {
                OnClick(box.parentSlot.slot);
            }
        }
        public void OnClick(ColoredItem coloredItem) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Flower");
                coloredItem.animController.PlayAnimation("ChipTapSquash");
            } else {
                OnClick(coloredItem.parentSlot.slot);
            }
        }
        /// <summary>
        /// Does not read or change the selection. Both the rocket and its slot must be
        /// swap-unlocked before input switches to the rocket's own context.
        /// </summary>
        public void OnClick(SwapRocket rocket) {
            if (rocket.SwapUnlocked() && rocket.parentSlot.slot.SwapUnlocked()) {
                ControlAssistant.main.SwitchContext(SwapRocketHandlerVisitor.GetInstance(rocket));
            }
        }
        /// <summary>
        /// Detonation takes two taps. The first tap reaches the slot overload, which selects the
        /// bomb's slot if it is swappable. A second tap on that selected slot lands here instead of
        /// in the slot overload.
        /// </summary>
        public void OnClick(Bomb bomb) {
            if (_selectedSlot == bomb.parentSlot.slot) {
                // matching and animate both at or below zero means the board is idle. Only then
                // does the bomb fire and use up one move; while the board is busy it just
                // squashes. The selection is cleared in both cases.
                if (SessionAssistant.main.matching <= 0 && SessionAssistant.main.animate <= 0) {
                    SessionAssistant.MovesCount -= 1;
                    bomb.Attack(true);
                } else {
                    bomb.animController.PlayAnimation("ChipTapSquash");
                }
                DeselectSelectedSlot();
            } else {
                OnClick(bomb.parentSlot.slot);
            }
        }
        public void OnClick(MushroomChip chip) {
            OnClick(chip.parentSlot.slot);
        }
        public void OnClick(RainbowChip rainbow) {
            OnClick(rainbow.parentSlot.slot);
        }
        /// <summary>
        /// Lock abilities are placed by grid coordinates, so the slot is looked up through
        /// FieldAssistant using X and Y rather than taken from a parent reference.
        /// </summary>
        public void OnClick(LockAbility locker) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Rope");
                locker.AnimationController.PlayAnimation("ChipTapSquash");
            } else {
                Slot slot = FieldAssistant.main.GetSlot(locker.X, locker.Y);
                OnClick(slot);
            }
        }
        /// <summary>
        /// Same pattern as the lock: a tap sound and effect when idle, otherwise a coordinate
        /// lookup and forward.
        /// </summary>
        public void OnClick(HoneyAbility ability) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("TapJellyTiles");
                SessionAssistant.main.Pool.Pop("HoneyTap", new AutoPushParticleEffect.Memento { position = ability.transform.position, rotation = Quaternion.identity });
            }
            else {
                Slot slot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
                OnClick(slot);
            }
        }
        public void OnClick(Stone stone) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("TapStoneTiles");
                SessionAssistant.main.Pool.Pop("StoneTap", new AutoPushParticleEffect.Memento { position = stone.transform.position, rotation = Quaternion.identity });
            }
            else {
                OnClick(stone.slot);
            }
        }
        public void OnClick(ColorBottle bottle) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Jar");
                SessionAssistant.main.Pool.Pop("StarTap", new AutoPushParticleEffect.Memento { position = bottle.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(bottle.parentSlot.slot);
            }
        }
        /// <summary>
        /// Feedback depends on the flowerbed type only when nothing is selected. With a selection,
        /// every type forwards its slot the same way.
        /// </summary>
        public void OnClick(Flowerbed flowerbed) {
            if (_selectedSlot == null) {
                // Active ropes get their own sound. Of the remaining types only the box (DisActiveRopes) has a distinct
                // effect, and every other type falls back to the generic poke without sound.
                if (flowerbed.typeFlowerbed == Flowerbed.TypeFlowerBed.ActiveRopes) {
                    AudioAssistant.Shot("Click_Well");
                    SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento { position = flowerbed.transform.position, rotation = Quaternion.identity });;
                } else {
                    switch (flowerbed.typeFlowerbed) {
                        case Flowerbed.TypeFlowerBed.DisActiveRopes:
                            AudioAssistant.Shot("Click_Box");
                            SessionAssistant.main.Pool.Pop("WoodTap", new AutoPushParticleEffect.Memento { position = flowerbed.transform.position, rotation = Quaternion.identity });
                            break;
                        default:
                            SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento { position = flowerbed.transform.position, rotation = Quaternion.identity });;
                            break;
                    }
                }
            } else {
                // Flowerbed, Stone, BerriesBush, MultiBlock and Block reach their cell through a
                // slot field instead of parentSlot.slot.
                OnClick(flowerbed.slot);
            }
        }
        public void OnClick(Lawnmower lawnmower) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Fruit_Rocket");
                SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento { position = lawnmower.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(lawnmower.parentSlot.slot);
            }
        }
        public void OnClick(BerriesBush bush) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento { position = bush.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(bush.slot);
            }
        }
        public void OnClick(AutoFeeder autoFeeder) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Feeding_Trough");
                SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento { position = autoFeeder.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(autoFeeder.parentSlot.slot);
            }
        }
        public void OnClick(MultiBlock mBlock) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("GroundTap", new AutoPushParticleEffect.Memento { position = mBlock.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(mBlock.slot);
            }
        }
        public void OnClick(Block block) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("WoodTap", new AutoPushParticleEffect.Memento { position = block.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(block.slot);
            }
        }

        /// <summary>
        /// The pumpkin only squashes, with no sound or particle effect, and is found by coordinates
        /// when it has to forward.
        /// </summary>
        public void OnClick(Pumpkin pumpkin) {
            if (_selectedSlot == null) {
                pumpkin.AnimationController.PlayAnimation("ChipTapSquash");
            } else {
                Slot slot = FieldAssistant.main.GetSlot(pumpkin.X, pumpkin.Y);
                OnClick(slot);
            }
        }
        
        /// <summary>
        /// The frozen-tile sound and glare play only when nothing is selected. With a selection,
        /// the ice ability's cell is forwarded like any other slot.
        /// </summary>
        public void OnClick(IceAbility ability) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("TapFreezedTiles");
                SessionAssistant.main.Pool.Pop("Star_glare", new AutoPushParticleEffect.Memento { position = ability.transform.position, rotation = Quaternion.identity });
            } else {
                Slot slot = FieldAssistant.main.GetSlot(ability.X, ability.Y);
                OnClick(slot);
            }
        }

        public void OnClick(ToyBox box){
            if(_selectedSlot==null) {
                box.animController.PlayAnimation("ChipTapSquash");
                AudioAssistant.Shot("Click_Toybox");
                SessionAssistant.main.Pool.Pop("RedBoxTap", new AutoPushParticleEffect.Memento { position = box.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(box.parentSlot.slot);
            }
        }
        public void OnClick(Snowflake snowflake) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("click_ice");
                snowflake.animController.PlayAnimation("ChipTapSquash");
                SessionAssistant.main.Pool.Pop("SnowTap", new AutoPushParticleEffect.Memento { position = snowflake.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(snowflake.parentSlot.slot);
            }
        }
        public void OnClick(ColorBall ball) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("StarTap", new AutoPushParticleEffect.Memento { position = ball.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(ball.parentSlot.slot);
            }
        }
        /// <summary>
        /// A stone-blocked heart box adds a stone effect and stone sound to its squash; an
        /// unblocked one only plays the normal tile tap.
        /// </summary>
        public void OnClick(HeartBox box) {
            if (_selectedSlot == null) {
                box.animController.PlayAnimation("ChipTapSquash");
                if (box.StoneBlocked) {
                    SessionAssistant.main.Pool.Pop("StoneHeartTap", new AutoPushParticleEffect.Memento { position = box.transform.position, rotation = Quaternion.identity });
                    AudioAssistant.Shot("TapStoneTiles");
                } else {
                    AudioAssistant.Shot("TapTiles");
                }
            } else {
                OnClick(box.parentSlot.slot);
            }
        }
        public void OnClick(BlockChip block) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Box_Small");
                SessionAssistant.main.Pool.Pop("WoodTap", new AutoPushParticleEffect.Memento { position = block.transform.position, rotation = Quaternion.identity });
            }
            else {
                Slot slot = FieldAssistant.main.GetSlot(block.X, block.Y);
                OnClick(slot);
            }
        }
        /// <summary>
        /// With nothing selected, the panther reacts only while the board is idle; during matching
        /// or animation the tap is ignored. Either way the selection stays as it was.
        /// </summary>
        public void OnClick(Panther panther) {
            if (_selectedSlot == null) {
                if (SessionAssistant.main.matching <= 0 && SessionAssistant.main.animate <= 0) {
                    panther.Meow();
                }
            } else {
                OnClick(panther.parentSlot.slot);
            }
        }
        /// <summary>
        /// Target abilities show a poke effect when idle and forward their cell, found by
        /// coordinates, otherwise.
        /// </summary>
        public void OnClick(PantherTargetAbility target) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("StoneHeartTap", new AutoPushParticleEffect.Memento { position = target.transform.position, rotation = Quaternion.identity });
            } else {
                Slot slot = FieldAssistant.main.GetSlot(target.X, target.Y);
                OnClick(slot);
            }
        }
        /// <summary>
        /// Same idle gate as the panther, so the kangaroo does not react while a match or animation
        /// is running.
        /// </summary>
        public void OnClick(Kangaroo kangaroo) {
            if (_selectedSlot == null) {
                if (SessionAssistant.main.matching <= 0 && SessionAssistant.main.animate <= 0) {
                    kangaroo.Meow();
                }
            } else {
                OnClick(kangaroo.parentSlot.slot);
            }
        }
        public void OnClick(KangarooTargetAbility target) {
            if (_selectedSlot == null) {
                SessionAssistant.main.Pool.Pop("StoneHeartTap", new AutoPushParticleEffect.Memento { position = target.transform.position, rotation = Quaternion.identity });
            } else {
                Slot slot = FieldAssistant.main.GetSlot(target.X, target.Y);
                OnClick(slot);
            }
        }
        public void OnClick(GroundComposite ground) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Earth");
                SessionAssistant.main.Pool.Pop("GroundTap", new AutoPushParticleEffect.Memento { position = ground.transform.position, rotation = Quaternion.identity });
            } else {
                Slot slot = FieldAssistant.main.GetSlot(ground.X, ground.Y);
                OnClick(slot);
            }
        }
        public void OnClick(ChipShooter shooter){
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Feeding_Trough");
                SessionAssistant.main.Pool.Pop("ChipShooterClick", new AutoPushParticleEffect.Memento { position = shooter.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(shooter.parentSlot.slot);
            }
        }
        /// <summary>
        /// Shares the sound and effect names used for ChipShooter.
        /// </summary>
        public void OnClick(SoapBubblesBottle bottle) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Feeding_Trough");
                SessionAssistant.main.Pool.Pop("ChipShooterClick", new AutoPushParticleEffect.Memento { position = bottle.transform.position, rotation = Quaternion.identity });
            } else {
                OnClick(bottle.parentSlot.slot);
            }
        }
        public void OnClick(FireworkBox target) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("TapTiles");
                target.animController.PlayAnimation("ChipTapSquash");
            } else {
                OnClick(target.parentSlot.slot);
            }
        }
        public void OnClick(Match3Engine.ColoredUmbrella umbrella) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Umbrella_Click");
                umbrella.animController.PlayAnimation("ChipTapSquash");
            } else {
                OnClick(umbrella.parentSlot.slot);
            }
        }
        /// <summary>
        /// An acorn carrying the ice chestnut ability passes the frozen-tile sound, so selecting it
        /// sounds different from selecting a plain acorn.
        /// </summary>
        public void OnClick(AcornChip acorn) {
            if (acorn.GetAbility<IceChestnutAbility>()) {
                OnClick(acorn.parentSlot.slot, "TapFreezedTiles");
            } else {
                OnClick(acorn.parentSlot.slot);
            }
        }
        public void OnClick(StatueChip statue) {
            if (_selectedSlot == null) {
                AudioAssistant.Shot("TapStoneTiles");
                SessionAssistant.main.Pool.Pop("StoneTap", new AutoPushParticleEffect.Memento { position = statue.transform.position, rotation = Quaternion.identity });
            }
            else {
                OnClick(statue.parentSlot.slot);
            }
        }
        /// <summary>
        /// Always forwards and has no idle-only branch, so a hazelnut can be selected like a chip,
        /// but with its own selection sound.
        /// </summary>
        public void OnClick(Hazelnut hazelnut) {
            OnClick(hazelnut.parentSlot.slot, "Hazelnut_Click");
        }
        /// <summary>
        /// Has no idle-only feedback. A tap here acts exactly like a tap on the bubble's cell,
        /// whether or not something is selected.
        /// </summary>
        public void OnClick(SoapBubbleAbility soapBubbleAbility){
            Slot slot = FieldAssistant.main.GetSlot(soapBubbleAbility.X, soapBubbleAbility.Y);
            OnClick(slot);
        }
        public void OnClick(ColorBox colorBox){
            if (_selectedSlot == null) {
                AudioAssistant.Shot("Click_Box_Small");
                SessionAssistant.main.Pool.Pop("WoodTap", new AutoPushParticleEffect.Memento { position = colorBox.transform.position, rotation = Quaternion.identity });
            }
            else {
                Slot slot = FieldAssistant.main.GetSlot(colorBox.X, colorBox.Y);
                OnClick(slot);
            }
        }
        /// <summary>
        /// Like the soap bubble, this always goes straight to the slot logic using the box's
        /// coordinates.
        /// </summary>
        public void OnClick(ExplodingBox explodingBox){
            Slot slot = FieldAssistant.main.GetSlot(explodingBox.X, explodingBox.Y);
            OnClick(slot);
        }
        /// <summary>
        /// A swap gesture that starts on any object whose OnSwap body is empty produces no action
        /// in this context.
        /// </summary>
        public void OnSwap(Slot slot, Side swapSide) {

        }
        /// <summary>
        /// The chip must still sit in a slot. The selection is cleared before the swap animation
        /// starts so no highlight is left on the chip as it moves.
        /// </summary>
        public void OnSwap(Chip chip, Side swapSide) {
            if (chip.parentSlot) {
                DeselectSelectedSlot();
                AnimationAssistant.main.SwapChipTo(chip, swapSide);
            }
        }
        public void OnSwap(RiddleBox box, Side swapSide) {

        }
        public void OnSwap(ColoredItem coloredItem, Side swapSide) {

        }
        public void OnSwap(Bomb bomb, Side swapSide) {

        }
        /// <summary>
        /// The rocket fires in the swipe direction only when CanIWait allows it. Otherwise the
        /// gesture is dropped and the selection is kept.
        /// </summary>
        public void OnSwap(SwapRocket rocket, Side swapSide) {
            if (SessionAssistant.main.CanIWait()) {
                DeselectSelectedSlot();
                rocket.Activate(swapSide);
            }
        }
        public void OnSwap(LockAbility locker, Side swapSide) {

        }
        public void OnSwap(HoneyAbility honey, Side swapSide) {

        }
        public void OnSwap(MushroomChip chip, Side swapSide) {

        }
        public void OnSwap(Block block, Side swapSide) {

        }
        public void OnSwap(Stone stone, Side swapSide) {

        }
        public void OnSwap(ColorBottle bottle, Side swapSide) {

        }
        public void OnSwap(Flowerbed flowerbed, Side swapSide) {

        }
        public void OnSwap(Lawnmower lawnmower, Side swapSide) {

        }
        public void OnSwap(BerriesBush bush, Side swapSide) {

        }
        public void OnSwap(MultiBlock mBlock, Side swapSide) {

        }
        public void OnSwap(BlockAbility block, Side swapSide) {

        }
        public void OnSwap(ChipShooter shooter, Side swapSide) {

        }
        public void OnSwap(SoapBubblesBottle bottle, Side swapSide) {

        }
        /// <summary>
        /// Can be called any number of times; when nothing is selected it does nothing.
        /// </summary>
        public void DeselectSelectedSlot() {
            if (_selectedSlot != null) {
                _selectedSlot.HideSelection();
                _selectedSlot = null;
            }
        }

        /// <summary>
        /// Returns the direction the chip must move to reach target, by finding which of target's
        /// neighbours holds that chip. Example: if the selected chip sits in target's leftSlot, the
        /// result is Right. Neighbours are checked in the order top, bottom, right, left, and the
        /// first match wins. A missing neighbour slot is skipped. Diagonal or distant slots give
        /// Side.Null.
        /// </summary>
        private Side GetSwapSide(Slot target, Chip swapedChip) {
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
