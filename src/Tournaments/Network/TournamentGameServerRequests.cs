/*
 * Declares the payloads exchanged with the tournament server. Each request class binds a post-body
 * type to the response type it is parsed into through GameServerPostRequest. The data classes
 * mirror the server's JSON fields and keep the server's short names. List, score upload and finish
 * calls answer with tournament records, and leaderboard calls answer with ranked lists or cup
 * brackets.
 */
using System;
using System.Collections.Generic;

namespace Tournaments.Network
{
    [Serializable]
    public class TournamentFinishRequest : GameServerPostRequest<TournamentFinishRequestData, UserTournamentResponse> {}
    [Serializable]
    public class TournamentFinishRequestData : BaseTournamentRequestData {public string id;}

    [Serializable]
    public class TournamentLeaderBoardRequest : GameServerPostRequest<LeaderboardTournamentRequestData, TournamentLeaderBoardResponse> {}

    /// <summary>
    /// The payload type is object, and GetChampionsLeaderBoards sets no post body.
    /// </summary>
    [Serializable]
    public class ChampionsTournamentLeaderBoardRequest : GameServerPostRequest<object, ChampionsTournamentLeaderBoardResponse> { }

    [Serializable]
    public class ChampionsTournamentLeaderBoardByKeyRequest : GameServerPostRequest<ChampionsTournamentLeaderboardTournamentRequestData, ChampionsTournamentLeaderBoardResponse> { }
	
    [Serializable]
    public class ChampionsTournamentLeaderboardTournamentRequestData : JSONUtilityData
    {
        /// <summary>
        /// Sent to the cuplb-by-key endpoint to pick one cup bracket.
        /// </summary>
        public string key;
    }
    
    [Serializable]
    public class TournamentLeaderBoardResponse : BaseServerResponse {public TournamentLeaderBoardData[] data;}

    [Serializable]
    public class ChampionsTournamentLeaderBoardResponse : BaseServerResponse {public ChampionsTournamentLeaderboardData data; }

    [Serializable]
    public class TournamentLeaderBoardData : JSONUtilityData
    {
	    public string type;
        public string id;
        public int totalCount;
        public int pointTarget;
        /// <summary>
        /// GetLeaderBoards sorts this by score, highest first, before caching and returning it.
        /// </summary>
        public TournamentUserLeaderBoardData[] list;
    }
    
    [Serializable]
    public class TournamentUserLeaderBoardData : JSONUtilityData
    {
        public int id;
        public int rank;
        public int aid;
        public string name;
        public int score;
        public string avatar;
        public bool isTeam;
        public string fb;
        public bool mine;
    }

    [Serializable]
    public class ChampionsTournamentLeaderboardData : JSONUtilityData
    {
        /// <summary>
        /// Matches the three round arrays r1, r2 and r3.
        /// </summary>
        public const int MAX_ROUND = 3;
        public ChampionsTournamentBattle[] r1;
        public ChampionsTournamentBattle[] r2;
        public ChampionsTournamentBattle[] r3;
        /// <summary>
        /// GetChampionsLeaderBoards orders this by tid, highest first.
        /// </summary>
        public ChampionsTournamentTeamData[] teams;
    }

    [Serializable]
    public class ChampionsTournamentBattle : JSONUtilityData
    {
        public ChampionsTournamentMember t0;
        public ChampionsTournamentMember t1;
        public int wtid;
    }

    [Serializable]
    public class ChampionsTournamentMember : JSONUtilityData
    {
        public int tid;
        public int s;
        public int w;
    }

    [Serializable]
    public class ChampionsTournamentTeamData : JSONUtilityData
    {
        public int tid;
        public string n;
        public int a;
    }

	[Serializable]
	public class TournamentScoreRequest : GameServerPostRequest<TournamentScoreRequestData, TournamentsResponse> {}
	[Serializable]
	public class TournamentMultiScoreRequest : GameServerPostRequest<TournamentMultiScoreRequestData, TournamentsResponse> {}
	[Serializable]
	public class TournamentScoreByIdRequest : GameServerPostRequest<TournamentScoreByIdRequestData, TournamentsResponse> {}

	[Serializable]
	public class TournamentMultiScoreRequestData : BaseTournamentRequestData
	{
		/// <summary>
		/// TournamentGameServer fills this with its shared pending score list, merging every score
		/// added in one frame.
		/// </summary>
		public List<TournamentScoreData> scores;
	}

	[Serializable]
	public class TournamentScoreRequestData : BaseTournamentRequestData
	{
		public int add;
	}

	[Serializable]
	public class TournamentScoreByIdRequestData : BaseTournamentRequestData
	{
		public string userTournamentId;
		public int add;
	}

	[Serializable]
	public class TournamentsRequest : GameServerPostRequest<TournamentsRequestData, TournamentsResponse> {}
	[Serializable]
	public class AllTournamentsRequest : GameServerPostRequest<BaseTournamentRequestData, TournamentsResponse> {}

	public class BaseTournamentRequestData : JSONUtilityData
	{
		/// <summary>
		/// Defaults to true; UpdateTournaments sends its own isJoinByScore argument, which also
		/// defaults to true.
		/// </summary>
		public bool isJoinByScore = true;
	}

	public class LeaderboardTournamentRequestData : BaseTournamentRequestData
	{
		public string type;
		public string teamTableType;
		public string[] fbIds;
	}
	
	[Serializable] 
	public class TournamentsRequestData : BaseTournamentRequestData
	{
		public string type;
	}

	[Serializable]
	public class TournamentsResponse : BaseServerResponse
	{
		/// <summary>
		/// Kept by TournamentGameServer as the cached tournament list.
		/// </summary>
		public UserTournamentData[] data;
	}
	
	[Serializable]
	public class UserTournamentResponse : BaseServerResponse
	{
		public UserTournamentData data;		
	}

	[Serializable]
	public class UserTournamentData : JSONUtilityData
	{
		/// <summary>
		/// Matched against the finished tournament's id to mark the cached entry taken.
		/// </summary>
		public string id;
		public string type;
		/// <summary>
		/// Holds a TournamentStatus name. TournamentGameServer sets it to taken after a finish, and
		/// TeamTournamentPart ignores records where it is null or empty.
		/// </summary>
		public string st;
		/// <summary>
		/// TeamTournamentPart copies n into Position, s into Scores, et into EndTime and su into
		/// IndividualScore.
		/// </summary>
		public int n;
		public int s;
		public int et;
		public int su;
        
		public int rd;
		public int lr;
		public int wr;
		public int te;
	}
}
