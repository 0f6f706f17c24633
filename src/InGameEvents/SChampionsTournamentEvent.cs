/*
 * Save record for the champions event, adding the team id that ChampionsTournamentPart stores.
 */
using System;

namespace InGameEvents
{
	[Serializable]
	public class SChampionsTournamentEvent : EventData.STournamentEvent
	{
		public int tid;
	}
}
