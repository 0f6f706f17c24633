/*
 * Serializable tournament score settings: fixed points for rockets and moves left, arrays of
 * values for rainbows and bombs, and an editable list of booster scores that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tournaments
{
	[System.Serializable]
	public class TournamentConstants
	{
		public int scoresByRocket = 20;
		public int[] scoresByRainbow = new[] {25, 100};

		public int[] scoresByBomb = new[] {10, 20, 30, 40};

		public int scoresByLeftMove = 10;
		
		public List<BoosterScore> scoreByBooster = new List<BoosterScore>();

		[System.Serializable]
		public struct BoosterScore
		{
			public BoosterType type;
			public int score;
		}
	}
}
