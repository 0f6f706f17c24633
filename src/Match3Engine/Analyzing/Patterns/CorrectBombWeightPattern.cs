/*
 * Works exactly like the minimum-weight pattern: it picks the lowest-weighted colour in the
 * chipset and, when that colour's share of the total is above 0.05, returns a command that scales
 * its probability by 0.75. The bomb target id this pattern is chosen for plays no part in the
 * result.
 */
using System.Linq;

namespace Match3Engine.Analyzing.Patterns
{
    using Commands;

    public class CorrectBombWeightPattern : IPattern<ISolution>
    {
        public ISolution Match()
        {
            ISolution solution;
            var colorWeightlist = ChipSet.GetChipset().GetColorWeightlist();

            if (0 < colorWeightlist.Count)
            {
                colorWeightlist.Sort((a, b) => { return a.Value.CompareTo(b.Value); });
                var sumWeight = colorWeightlist.Sum(x => x.Value);
                var colorWeight = colorWeightlist[0];
                var probability = colorWeight.Value / sumWeight;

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
            return "CorrectBombWeightPattern";
        }
    }
}
