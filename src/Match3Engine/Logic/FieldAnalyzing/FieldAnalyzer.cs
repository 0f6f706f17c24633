/*
 * Builds the two field analyzers and registers their pattern markers. The shuffle analyzer gets
 * five shuffle combinations, and the hint analyzer gets twelve hint combinations with priorities 1
 * to 12. The rainbow and two-rainbow combinations, priorities 13 and 14, are single objects
 * registered with both analyzers.
 */
using Match3Engine.Logic.FieldAnalyzing.Hint;
using Match3Engine.Logic.FieldAnalyzing.Hint.Combination;
using Match3Engine.Logic.FieldAnalyzing.Shuffle;
using Match3Engine.Logic.FieldAnalyzing.Shuffle.Combination;

namespace Match3Engine.Logic.FieldAnalyzing
{
    public class FieldAnalyzer
    {
        #region Properties
        public HintAnalyzer HintAnalyzer { get; private set; }
        public ShuffleAnalyzer ShuffleAnalyzer { get; private set; }
        #endregion

        #region FieldAnalyzer methods
        public FieldAnalyzer()
        {
            // Shuffle analyzer
            ShuffleAnalyzer = new ShuffleAnalyzer();
            ShuffleAnalyzer.AddMarker(new SwapRocketSC());
            ShuffleAnalyzer.AddMarker(new BombSC());
            ShuffleAnalyzer.AddMarker(new ThreeLineSC());
            ShuffleAnalyzer.AddMarker(new SquareSC());
            ShuffleAnalyzer.AddMarker(new MiniCrossSC());
            

            // Hint analayzer
            HintAnalyzer = new HintAnalyzer();
            HintAnalyzer.AddMarker(new MiniCrossHC(1));
            HintAnalyzer.AddMarker(new ThreeLineHC(2));
            HintAnalyzer.AddMarker(new FourLineHC(3));
            HintAnalyzer.AddMarker(new SquareHC(4));            
            HintAnalyzer.AddMarker(new MiniTHC(5));
            HintAnalyzer.AddMarker(new FiveAngleHC(6));
            HintAnalyzer.AddMarker(new FiveLineHC(7));
            HintAnalyzer.AddMarker(new SixAngleHC(8));
            HintAnalyzer.AddMarker(new SevenAngleHC(9));
            HintAnalyzer.AddMarker(new BombHC(10));
            HintAnalyzer.AddMarker(new SwapRocketHC(11));
            HintAnalyzer.AddMarker(new TwoBombsHC(12));

            RainbowHC rainbowHC = new RainbowHC(13);
            TwoRainbowHC twoRainbowHC = new TwoRainbowHC(14);

            // Registration order differs between the analyzers: two-rainbow comes first here,
            // while rainbow comes first for hints below.
            ShuffleAnalyzer.AddMarker(twoRainbowHC);
            ShuffleAnalyzer.AddMarker(rainbowHC);
            HintAnalyzer.AddMarker(rainbowHC);
            HintAnalyzer.AddMarker(twoRainbowHC);
        }
        #endregion
    }
}
