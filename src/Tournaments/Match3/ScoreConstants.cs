/*
 * Fixed tournament score values: one value for rockets, and arrays of several values each for
 * rainbows and bombs.
 */
using UnityEngine;

namespace Tournaments.Match3
{
    public static class ScoreConstants
    {
        public const int scoresByRocket = 20;
        public static int[] scoresByRainbow = new int[] { 25, 100 };
        public static int[] scoresByBomb = new int[] { 10, 20, 30, 40 };
    }
}
