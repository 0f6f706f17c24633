namespace Core.InputModule.Handlers
{
    using Match3Engine;

    /// <summary>
    /// Input context that swallows every tap and swap, used while the board must not react to the
    /// player.
    /// </summary>
    public class LockInputHandlerVisitor : IHandlerVisitor
    {
        private static LockInputHandlerVisitor _instance;

        /// <summary>
        /// Private constructor; use GetInstance so all callers share one stateless instance.
        /// </summary>
        private LockInputHandlerVisitor()
        {
            // do nothing
        }

        public static LockInputHandlerVisitor GetInstance()
        {
            if (_instance == null)
            {
                _instance = new LockInputHandlerVisitor();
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

        public void OnClick(Slot slot, string soundName = "")
        {
            // do nothing
        }

        public void OnClick(Chip chip)
        {
            // do nothing
        }

        public void OnClick(RiddleBox box)
        {
            // do nothing
        }

        public void OnClick(ColoredItem coloredItem)
        {
            // do nothing
        }

        public void OnClick(Bomb bomb)
        {
            // do nothing
        }

        public void OnClick(RainbowChip rainbow)
        {
            // do nothing
        }

        public void OnClick(MushroomChip chip)
        {
            // do nothing
        }

        public void OnClick(SwapRocket rocket)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.LockAbility locker)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.HoneyAbility honey)
        {
            // do nothing
        }

        public void OnClick(BlockChip block)
        {
            // do nothing
        }

        public void OnClick(Block block)
        {
            // do nothing
        }

        public void OnClick(Stone stone)
        {
            // do nothing
        }

        public void OnClick(ColorBottle bottle)
        {
            // do nothing
        }

        public void OnClick(Flowerbed flowerbed)
        {
            // do nothing
        }

        public void OnClick(Lawnmower lawnmower)
        {
            // do nothing
        }

        public void OnClick(BerriesBush bush)
        {
            // do nothing
        }

        public void OnClick(AutoFeeder autoFeeder)
        {
            // do nothing
        }

        public void OnClick(MultiBlock mBlock)
        {
            // do nothing
        }

        public void OnClick(Pumpkin pumpkin)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.IceAbility ability)
        {
            // do nothing
        }

        public void OnClick(ToyBox box)
        {
            // do nothing
        }

        public void OnClick(Snowflake snowflake)
        {
            // do nothing
        }

        public void OnClick(ColorBall ball)
        {
            // do nothing
        }

        public void OnClick(HeartBox box)
        {
            // do nothing
        }

        public void OnClick(Panther panther)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.PantherTargetAbility target)
        {
            // do nothing
        }

        public void OnClick(Kangaroo kangaroo)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.KangarooTargetAbility target)
        {
            // do nothing
        }

        public void OnClick(GroundComposite ground)
        {
            // do nothing
        }

        public void OnClick(ChipShooter shooter)
        {
            // do nothing
        }

        public void OnClick(SoapBubblesBottle bottle)
        {
            // do nothing
        }

        public void OnClick(FireworkBox target)
        {
            // do nothing
        }

        public void OnClick(ColoredUmbrella umbrella)
        {
            // do nothing
        }

        public void OnClick(AcornChip acorn)
        {
            // do nothing
        }

        public void OnClick(StatueChip statue)
        {
            // do nothing
        }

        public void OnClick(Hazelnut hazelnut)
        {
            // do nothing
        }

        public void OnClick(Match3Engine.Abilities.SoapBubbleAbility soapBubbleAbility)
        {
            // do nothing
        }

        public void OnClick(ColorBox colorBox)
        {
            // do nothing
        }

        public void OnClick(ExplodingBox explodingBox)
        {
            // do nothing
        }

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
    }
}
