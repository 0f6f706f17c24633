/*
 * Visitor side of match-3 input dispatch: each board element type has its own OnClick overload
 * and, for some types, an OnSwap overload that also takes the Side of the swap. C# picks an
 * overload by the argument's compile-time type, so a caller holding a specific element type
 * reaches that type's method. Adding a new element type means adding overloads here and
 * implementing them in every visitor. OnActivate and OnDeactivate form a separate lifecycle pair.
 */
using Match3Engine;

namespace Core.InputModule.Handlers
{
    public interface IHandlerVisitor
    {
        void OnActivate();
        void OnDeactivate();

        /// <summary>
        /// Only the Slot click also carries a sound name alongside the target.
        /// </summary>
        void OnClick(Slot slot, string soundName);
        void OnClick(Chip chip);
        void OnClick(RiddleBox box);
        void OnClick(ColoredItem coloredItem);
        void OnClick(Bomb bomb);
        void OnClick(RainbowChip rainbow);
        /// <summary>
        /// Ability overloads name Match3Engine.Abilities in full because only Match3Engine itself
        /// is imported.
        /// </summary>
        void OnClick(Match3Engine.Abilities.LockAbility locker);
        void OnClick(Match3Engine.Abilities.HoneyAbility honey);
        void OnClick(Stone stone);
        void OnClick(ColorBottle bottle);
        void OnClick(Flowerbed flowerbed);
        void OnClick(Lawnmower lawnmower);
        void OnClick(BerriesBush bush);
        void OnClick(AutoFeeder autoFeeder);
        void OnClick(MultiBlock mBlock);
        void OnClick(Block block);
        void OnClick(MushroomChip chip);
        void OnClick(SwapRocket rocket);
        void OnClick(Pumpkin pumpkin);
        void OnClick(Match3Engine.Abilities.IceAbility iceAbiity);
        void OnClick(ToyBox box);
        void OnClick(Snowflake snowflake);
        void OnClick(ColorBall ball);
        void OnClick(HeartBox box);
        void OnClick(BlockChip block);
        void OnClick(Panther panther);
        void OnClick(Match3Engine.Abilities.PantherTargetAbility target);
        void OnClick(GroundComposite ground);
        void OnClick(Kangaroo kangaroo);
        void OnClick(Match3Engine.Abilities.KangarooTargetAbility target);
        void OnClick(ChipShooter shooter);
        void OnClick(SoapBubblesBottle bottle);
        void OnClick(FireworkBox target);
        void OnClick(ColoredUmbrella target);
        void OnClick(AcornChip acorn);
        void OnClick(StatueChip statue);
        void OnClick(Hazelnut hazelnut);
        void OnClick(Match3Engine.Abilities.SoapBubbleAbility soapBubbleAbility);
        void OnClick(ColorBox block);
        void OnClick(ExplodingBox explodingBox);

        /// <summary>
        /// The swap set is narrower than the click set: Slot and Chip have both, while Snowflake,
        /// for example, has only a click overload.
        /// </summary>
        void OnSwap(Slot slot, Side swapSide);
        void OnSwap(Chip chip, Side swapSide);
        void OnSwap(RiddleBox box, Side swapSide);
        void OnSwap(ColoredItem coloredItem, Side swapSide);
        void OnSwap(Bomb bomb, Side swapSide);
        void OnSwap(MushroomChip chip, Side swapSide);
        void OnSwap(SwapRocket rocket, Side swapSide);
        void OnSwap(Match3Engine.Abilities.LockAbility locker, Side swapSide);
        void OnSwap(Match3Engine.Abilities.HoneyAbility honey, Side swapSide);
        void OnSwap(Block block, Side swapSide);
        void OnSwap(Stone stone, Side swapSide);
        void OnSwap(ColorBottle bottle, Side swapSide);
        void OnSwap(Flowerbed flowerbed, Side swapSide);
        void OnSwap(Lawnmower lawnmower, Side swapSide);
        void OnSwap(BerriesBush bush, Side swapSide);
        void OnSwap(MultiBlock mBlock, Side swapSide);
        /// <summary>
        /// Swaps take BlockAbility, while clicks take Block and BlockChip; there is no OnClick
        /// overload for BlockAbility.
        /// </summary>
        void OnSwap(Match3Engine.Abilities.BlockAbility block, Side swapSide);
        void OnSwap(ChipShooter shooter, Side swapSide);
        void OnSwap(SoapBubblesBottle bottle, Side swapSide);
    }
}
