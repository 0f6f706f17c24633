/*
 * Picks the direction a selected swap rocket fires from the player's next tap or swipe, using one
 * shared instance whose selected rocket is replaced on each GetInstance call. OnActivate
 * highlights the rocket's slot without null checks, so it relies on GetInstance having set a
 * rocket that has a parent slot. Almost every tap overload resolves its item to a slot and calls
 * OnClick(Slot). That method fires the rocket toward the slot if it shares the rocket's row or
 * column, shows a poke effect if not, and then returns to the default handler. Tapping another
 * rocket moves the selection, and a swipe on a chip or rocket acts directly. OnDeactivate hides
 * the highlight and clears the selection.
 */
namespace Core.InputModule.Handlers
{
    using Match3Engine;
    using Match3Engine.Extension;
    using Match3Engine.Memento;
    using Match3Engine.ObjectPool;
    using UnityEngine;

    public class SwapRocketHandlerVisitor : IHandlerVisitor
    {
        /// <summary>
        /// Set by the constructor or GetInstance, replaced by OnClick(SwapRocket), and cleared by
        /// OnDeactivate.
        /// </summary>
        private SwapRocket _selectedRocket;
        private static SwapRocketHandlerVisitor _instance;

        private SwapRocketHandlerVisitor(SwapRocket selectedRocket)
        {
            _selectedRocket = selectedRocket;
        }

        /// <summary>
        /// The first call builds the instance, and later calls only overwrite the selected rocket.
        /// This method does not touch any highlight.
        /// </summary>
        public static SwapRocketHandlerVisitor GetInstance(SwapRocket selectedRocket)
        {
            if (_instance == null)
            {
                _instance = new SwapRocketHandlerVisitor(selectedRocket);
            }
            else
            {
                _instance._selectedRocket = selectedRocket;
            }

            return _instance;
        }

        public void OnActivate()
        {
            _selectedRocket.parentSlot.slot.ShowSelection();
            AudioAssistant.Shot("TapTiles");
        }

        /// <summary>
        /// If the rocket, its parent slot or the slot is missing, nothing is hidden and the
        /// reference is kept. The reference is cleared only after the highlight is hidden.
        /// </summary>
        public void OnDeactivate()
        {
            if (_selectedRocket != null && _selectedRocket.parentSlot != null && _selectedRocket.parentSlot.slot != null)
            {
                _selectedRocket.parentSlot.slot.HideSelection();
                _selectedRocket = null;
            }
        }

        /// <summary>
        /// Acts only when a rocket is selected and both it and its slot report SwapUnlocked.
        /// Otherwise the tap is ignored and the context stays. soundName is unused.
        /// </summary>
        public void OnClick(Slot slot, string soundName = "")
        {
            if (_selectedRocket && _selectedRocket.SwapUnlocked() && _selectedRocket.parentSlot.slot.SwapUnlocked())
            {
                // For a rocket at (3,4), tapping (1,4) gives Left. Tapping (5,6) shares neither
                // row nor column and gives Null, which triggers the poke effect.
                Side swapSide = GetSwapSide(slot, _selectedRocket);
                if (swapSide != Side.Null)
                {
                    _selectedRocket.Activate(swapSide);
                }
                else
                {
                    SessionAssistant.main.Pool.Pop("PokeEffect", new AutoPushParticleEffect.Memento() { position = slot.transform.position, rotation = Quaternion.identity });
                }

                // Runs after both outcomes, so a tap off the rocket's lines also ends the
                // selection.
                ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
            }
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

        public void OnClick(RainbowChip rainbow)
        {
            OnClick(rainbow.parentSlot.slot, string.Empty);
        }

        public void OnClick(MushroomChip chip)
        {
            OnClick(chip.parentSlot.slot, string.Empty);
        }

        /// <summary>
        /// Tapping a different rocket that is unlocked moves the highlight and selection but stays
        /// in this context. Tapping the same rocket, or a locked one, returns to the default
        /// handler.
        /// </summary>
        public void OnClick(SwapRocket rocket)
        {
            if (_selectedRocket != rocket && rocket.SwapUnlocked() && rocket.parentSlot.slot.SwapUnlocked())
            {
                _selectedRocket.parentSlot.slot.HideSelection();
                _selectedRocket = rocket;
                _selectedRocket.parentSlot.slot.ShowSelection();
                AudioAssistant.Shot("TapTiles");
            }
            else
            {
                ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
            }
        }

        public void OnClick(Match3Engine.Abilities.LockAbility locker)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(locker.X, locker.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Match3Engine.Abilities.HoneyAbility honey)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(honey.X, honey.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(BlockChip block)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(block.X, block.Y);
            OnClick(targetSlot, string.Empty);
        }

        /// <summary>
        /// These calls rely on soundName's default of "", which is the same as the string.Empty
        /// passed elsewhere.
        /// </summary>
        public void OnClick(Block block)
        {
            OnClick(block.slot);
        }

        public void OnClick(Stone stone)
        {
            OnClick(stone.slot);
        }

        /// <summary>
        /// Items that other handlers may ignore, such as bottles, lawnmowers, panthers, kangaroos
        /// and exploding boxes, count as target taps here.
        /// </summary>
        public void OnClick(ColorBottle bottle)
        {
            OnClick(bottle.parentSlot.slot);
        }

        public void OnClick(Flowerbed flowerbed)
        {
            OnClick(flowerbed.slot);
        }

        public void OnClick(Lawnmower lawnmower)
        {
            OnClick(lawnmower.parentSlot.slot);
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
            OnClick(box.parentSlot.slot);
        }

        public void OnClick(Panther panther)
        {
            OnClick(panther.parentSlot.slot, string.Empty);
        }

        public void OnClick(Match3Engine.Abilities.PantherTargetAbility target)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(target.X, target.Y);
            OnClick(targetSlot, string.Empty);
        }

        public void OnClick(Kangaroo kangaroo)
        {
            OnClick(kangaroo.parentSlot.slot, string.Empty);
        }

        public void OnClick(Match3Engine.Abilities.KangarooTargetAbility target)
        {
            Slot targetSlot = FieldAssistant.main.GetSlot(target.X, target.Y);
            OnClick(targetSlot, string.Empty);
        }

        /// <summary>
        /// The ground is reached through its parent slot in this handler, not by an X/Y lookup.
        /// </summary>
        public void OnClick(GroundComposite ground)
        {
            OnClick(ground.parentSlot.slot, string.Empty);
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

        public void OnClick(Hazelnut hazelnut)
        {
            OnClick(hazelnut.parentSlot.slot, string.Empty);
        }

        public void OnClick(ColorBox colorBox)
        {
            OnClick(colorBox.parentSlot.slot, string.Empty);
        }

        public void OnClick(ExplodingBox explodingBox)
        {
            OnClick(explodingBox.parentSlot.slot, string.Empty);
        }

        public void OnSwap(Slot slot, Side swapSide)
        {
            // do nothing
        }

        /// <summary>
        /// A chip without a parent slot is ignored and the selection stays. Otherwise the chip is
        /// handed to SwapChipTo and this context ends.
        /// </summary>
        public void OnSwap(Chip chip, Side swapSide)
        {
            if (chip.parentSlot)
            {
                AnimationAssistant.main.SwapChipTo(chip, swapSide);
                ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
            }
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

        public void OnSwap(MushroomChip chip, Side swapSide)
        {
            // do nothing
        }

        /// <summary>
        /// The swiped rocket fires in the swipe direction, whether or not it is the selected one,
        /// and the context then returns to default.
        /// </summary>
        public void OnSwap(SwapRocket swapRocket, Side swapSide)
        {
            swapRocket.Activate(swapSide);
            ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
        }

        /// <summary>
        /// Swipes on these items do nothing and keep the current selection.
        /// </summary>
        public void OnSwap(Match3Engine.Abilities.LockAbility locker, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(Match3Engine.Abilities.HoneyAbility honey, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(Match3Engine.Abilities.BlockAbility block, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(Block block, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(Stone stone, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(ColorBottle bottle, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(Flowerbed flowerbed, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(Lawnmower lawnmower, Side swapSide)
        {
            // no swap action
        }

        public void OnSwap(BerriesBush bush, Side swapSide)
        {
            // no swap action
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
        /// The row test comes before the column test, so tapping the rocket's own slot gives Right
        /// (same y, x not smaller). For a rocket at (3,4), tapping (3,1) gives Bottom and (3,7)
        /// gives Top, because a smaller y maps to Bottom.
        /// </summary>
        private Side GetSwapSide(Slot targetSlot, SwapRocket rocket)
        {
            if (targetSlot.y == rocket.parentSlot.slot.y) // Row = fixed
            {
                if (targetSlot.x < rocket.parentSlot.slot.x)
                {
                    return Side.Left;
                }
                else
                {
                    return Side.Right;
                }
            }
            else if (targetSlot.x == rocket.parentSlot.slot.x) // Column = fixed
            {
                if (targetSlot.y < rocket.parentSlot.slot.y)
                {
                    return Side.Bottom;
                }
                else
                {
                    return Side.Top;
                }
            }

            return Side.Null;
        }
    }
}
