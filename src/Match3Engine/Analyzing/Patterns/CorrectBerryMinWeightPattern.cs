/*
 * Finds the colour with the lowest weight in the chipset. If its share of the total weight is
 * above 0.05, it returns a command that scales that colour's probability by 0.75; an empty list,
 * or a share of 0.05 or less, gives null.
 */
using System.Linq;

namespace Match3Engine.Analyzing.Patterns
{
    using Commands;

    public class CorrectBerryMinWeightPattern : IPattern<ISolution>
    {
        public ISolution Match()
        {
            ISolution solution;
            var colorWeightlist = ChipSet.GetChipset().GetColorWeightlist();

            if (0 < colorWeightlist.Count)
            {
                // The ascending sort puts the lightest colour at index 0.
                colorWeightlist.Sort((a, b) => { return a.Value.CompareTo(b.Value); });
                var sumWeight = colorWeightlist.Sum(x => x.Value);
                var colorWeight = colorWeightlist[0];
                float probability = colorWeight.Value / sumWeight;

                if (0.05f < probability)
                    solution = new CorrectBerryWeightCommand(colorWeight.Key, 0.75f);
                else
                    solution = null;
            }
            else
                solution = null;

            return solution;
        }

        public override string ToString()
        {
            return "CorrectBerryMinWeightPattern";
        }
    }
}
