/*
 * Maps chip ids to finder objects that collect target slots on the field. Get forwards a request
 * to the finder registered for the id. Destroy tears down every finder and leaves this object
 * unusable.
 */
using Match3Engine.DragonRocketImpl.TargetFinding;
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl
{
    /// <summary>
    /// Class for find target by ChipID.
    /// </summary>
    public class DragonTargetFinder
    {
        /// <summary>
        /// Keyed by chip id, with one finder instance per key. Keys that share a finder type, such
        /// as 30 and 31, still get separate instances.
        /// </summary>
        private Dictionary<int, IFinder<Slot>> _finderlist;

        public DragonTargetFinder()
        {
            // The parameterized finders filter on the id they are given. BerriFinder ids 0–5 and
            // 10 match their own key, and BombFinder radius 0–3 maps to ids 21–24. Key -1 uses
            // RandomChipFinder.
            _finderlist = new Dictionary<int, IFinder<Slot>>()
            {
                {  -1, new RandomChipFinder() },
                {  0, new BerriFinder(0) },
                {  1, new BerriFinder(1) },
                {  2, new BerriFinder(2) },
                {  3, new BerriFinder(3) },
                {  4, new BerriFinder(4) },
                {  5, new BerriFinder(5) },
                {  6, new AcornFinder() },
                {  8, new JuiceFinder() },
                {  10, new BerriFinder(10) },
                {  12, new GroundFinder() },
                {  13, new AutoFeederFinder() },
                {  15, new BaloonFinder() },
                {  16, new HoneyFinder() },
                {  18, new GrassFinder() },
                {  21, new BombFinder(0) },
                {  22, new BombFinder(1) },
                {  23, new BombFinder(2) },
                {  24, new BombFinder(3) },
                {  27, new BlockFinder() },
                {  28, new StoneFinder() },
                {  29, new LawnmowerFinder() },
                {  30, new LockFinder() },
                {  31, new LockFinder() },
                {  39, new ColorBottleFinder() },
                {  1001, new ColoredItemFinder() },
                {  1003, new IceMushroomFinder() },
                {  1006, new SantaHatFinder() },
                {  1007, new SnowflakeFinder() },
                {  1008, new ColorBallFinder() },
                {  1009, new ToyBoxFinder() },
                {  1035, new ToyBoxFinder() },
                {  1013, new EasterEggFinder() },
                {  1014, new PantherFinder() },
                {  1016, new KangarooFinder() },
                {  1020, new HiddenAnimalFinder() },
                {  1021, new HiddenAnimalFinder() },
                {  1022, new StatueFinder() },
                {  1023, new StatueFinder() },
                {  1024, new StatueFinder() },
                {  1026, new SteelPlateFinder() },
                {  1025, new WhaleKillerFinder() },
                {  14, new CoinFinder() },
                {  1027, new ColoredUmbrellaFinder() },
                {  1028, new PlateFruitsFinder() },
                {  1030, new HazelnutFinder() },
                {  1034, new HiddenAnimalNYFinder() },
                {  1036, new HeartDropFinder() },
                {  1031, new SoapBubbleFinder() },
                {  1039, new ExplodingBoxFinder() },
            };
        }

        /// <summary>
        /// Get <see cref="Slot"/> by TargetID.
        /// </summary>
        /// <param name="targetID">ChipID from <see cref="Codes"/></param>
        /// <param name="count">Count of founding chips will be return</param>
        /// <param name="blacklist">Blacklist parameters </param>
        /// <param name="field">Current field with all content</param>
        public void Get(ref List<Slot> result, int targetID, int count, List<Slot> blacklist, FieldAssistant field)
        {
            // For an id with no registered finder, result is left unchanged. Callers must check
            // result.Count instead of expecting an error.
            if (_finderlist.ContainsKey(targetID))
                _finderlist[targetID].Get(ref result, count, blacklist, field);
        }

        /// <summary>
        /// Must be the last call: Destroy sets _finderlist to null, and any later Get throws
        /// NullReferenceException.
        /// </summary>
        public void Destroy()
        {
            foreach (var item in _finderlist)
            {
                item.Value.Destroy();
            }
            _finderlist.Clear();
            _finderlist = null;
        }
    }
}
