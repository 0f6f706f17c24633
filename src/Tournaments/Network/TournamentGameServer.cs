/*
 * Wraps tournament calls to the game server. The tournament list is refetched only after a
 * cooldown, and callers arriving while a fetch is pending are queued and answered together. Score
 * uploads made in one frame are merged into a single post, and its response refreshes the list.
 * Leaderboards are cached per tournament and table type until the list changes. Finishing a
 * tournament marks it taken locally and forces fresh fetches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tournaments.Network
{
	class TournamentGameServerConstants
	{
		public const string TOURNAMENTS_GET_TOURNAMENTS = "tournament.list_v2";
		public const string TOURNAMENT_SCORE = "tournament.score_v2";
		public const string TOURNAMENT_LEADER_BOARD = "tournament.lb";
		public const string TOURNAMENT_SCORE_BY_ID = "tournament.score_by_id";
		public const string TOURNAMENT_FINISH = "tournament.finish";

		public const string TOURNAMENT_CUP_LEADER_BOARD = "tournament.cuplb";
		public const string TOURNAMENT_CUP_LEADER_BOARD_BY_KEY = "tournament.cuplb-by-key";
	}
	
	public class TournamentGameServer
	{
		private IServer Server { get; set; }

		/// <summary>
		/// Minimum gap, in DateTimeUtils.GetCurrentTime units, between two tournament list fetches.
		/// </summary>
		public const int UPDATE_COOLDOWN = 30;

		protected UserTournamentData[] m_Tournaments;
		protected Action<UserTournamentData[]> m_UpdateTournamentsCallback;
		protected int m_LastUpdateTime;

		protected Action<TournamentsResponse> m_OnUploadScores;
		
		public TournamentGameServer( IServer api )
		{
			Server = api;
			// Starting more than one cooldown in the past makes the first UpdateTournaments look
			// stale, so it always hits the server, even within the same second.
			m_LastUpdateTime = DateTimeUtils.GetCurrentTime() - UPDATE_COOLDOWN - 1;	
		}

		public void UpdateTournaments(Action<UserTournamentData[]> callback, bool isJoinByScore = true)
		{
			// Callbacks accumulate, so a call made while a fetch is pending only adds its
			// callback. Example: with a fetch at 100, a call at 105 does not post (5 is not above
			// 30), and both callers get the one response.
			m_UpdateTournamentsCallback += callback;
			
			if( IsDirtyTournaments() )
			{
				// The time is stamped before posting so calls made before the response do not post
				// again.
				SetLastTime();
				
				var request = new AllTournamentsRequest
				{
					path     = TournamentGameServerConstants.TOURNAMENTS_GET_TOURNAMENTS,
					postData = new BaseTournamentRequestData{isJoinByScore = isJoinByScore},
					callback = OnUpdateTournaments
				};

				Server.Post(request);
			}
			else if( null != m_Tournaments )
			{
				// Reached only with a cached list; with no list yet and a fetch pending, the
				// callback just waits for that response.
				InvokeUpdateTournamentCallback();
			}
		}

		protected bool IsDirtyTournaments()
		{
			// Strictly greater: exactly UPDATE_COOLDOWN after the last fetch, the list still
			// counts as fresh.
			return DateTimeUtils.GetCurrentTime() - m_LastUpdateTime > UPDATE_COOLDOWN;
		}

		public void SetDirtyTournaments()
		{
			// Zero puts the last fetch far in the past so the next UpdateTournaments posts.
			m_LastUpdateTime = 0;
		}

		public void SetDirtyLeaderBoards()
		{
			cacheLeaderboards.Clear();
			cacheChempionsLeaderboards.Clear();
		}

		protected void SetLastTime()
		{
			m_LastUpdateTime = DateTimeUtils.GetCurrentTime();	
		}

		protected void OnUpdateTournaments(TournamentsResponse responce)
		{
			if( responce.Status == GameServerResponseStatus.Ok )
			{
				// A new list drops every cached leaderboard.
				SetDirtyLeaderBoards();
				m_Tournaments = responce.data;
				SetLastTime();
			}
			else
			{
				// A failed fetch is marked dirty so the next call retries; queued callbacks still
				// run with the previous list, which may be null.
				SetDirtyTournaments();
			}

			InvokeUpdateTournamentCallback();
		}

		protected void InvokeUpdateTournamentCallback()
		{
			EventHelper.SafeCall( m_UpdateTournamentsCallback, m_Tournaments );
			// Clearing after the call makes each queued callback fire once.
			m_UpdateTournamentsCallback = null;
		}

		public void FinishTournament(string idTournament, Action<UserTournamentResponse> callback )
		{
			// Delegate combination runs OnFinishTournament before the caller's callback, so the
			// caller sees the list already updated.
			var request = new TournamentFinishRequest
			{
				path = TournamentGameServerConstants.TOURNAMENT_FINISH,
				postData = new TournamentFinishRequestData
				{
					id = idTournament
				},
				callback = new Action<UserTournamentResponse>(OnFinishTournament) + callback
			};
			
			Server.Post(request);
		}
		
		protected void OnFinishTournament(UserTournamentResponse responce)
		{
			var data = responce.data;
			if( null != data )
			{
				for( var i = 0; i < m_Tournaments.Length; i++ )
				{
					var t = m_Tournaments[i];
					if( t.id == data.id )
					{
						t.st = TournamentEventItem.TournamentStatus.taken.ToString();
					}
				}
			}

			SetDirtyLeaderBoards();
			SetDirtyTournaments();
		}

		protected void DelayedScoreSend(TournamentMultiScoreRequest request)
		{
			// Several AddTournamentScore calls in one frame each schedule this. The first posts
			// the merged list and clears it, so the rest find it empty and post nothing.
			if( m_ScoreData.Count > 0 )
			{
				Server.Post(request);
			}
			m_ScoreData.Clear();
		}

		protected void OnUploadScores(TournamentsResponse responce)
		{
			// An upload response carries the tournament list and is handled as a list refresh
			// before the upload callbacks fire once.
			OnUpdateTournaments(responce);
			EventHelper.SafeCall( m_OnUploadScores, responce );
			m_OnUploadScores = null;
		}
		
		protected List<TournamentScoreData> m_ScoreData = new List<TournamentScoreData>();

		public void AddTournamentScore( List<TournamentScoreData> data, Action<TournamentsResponse> callback = null )
		{
			m_OnUploadScores += callback;

			// The request points at the shared pending list, so it carries every score added
			// before the end of the frame.
			m_ScoreData.AddRange( data );

			var request = new TournamentMultiScoreRequest
			{
				path = TournamentGameServerConstants.TOURNAMENT_SCORE,
				postData = new TournamentMultiScoreRequestData
				{
					scores = m_ScoreData
				},
				callback = OnUploadScores
			};
			
			InvokeHelper.Invoke( DelayedScoreSend, request, new WaitForEndOfFrame() );
		}

		protected Dictionary<int, TournamentLeaderBoardData[]> cacheLeaderboards = new Dictionary<int, TournamentLeaderBoardData[]>();
		protected Dictionary<int, ChampionsTournamentLeaderboardData> cacheChempionsLeaderboards = new Dictionary<int, ChampionsTournamentLeaderboardData>();
		public void GetLeaderBoards(Action<TournamentLeaderBoardResponse> callback, TournamentEventItem.TournamentType type, TeamLeaderboardTypes teamTableType = TeamLeaderboardTypes.general, string[] fbids = null )
		{
			// Example: type 2 and table type 1 give key 201. Keys stay distinct only while the
			// table type's value is below 100, and fbids are sent but are not part of the key.
			int cachedKey = (int) type * 100 + (int) teamTableType;
			if (!cacheLeaderboards.ContainsKey(cachedKey))
			{
				var request = new TournamentLeaderBoardRequest
				{
					path = TournamentGameServerConstants.TOURNAMENT_LEADER_BOARD,

					postData = new LeaderboardTournamentRequestData
					{
						type          = type.ToString(),
						teamTableType = teamTableType.ToString(),
						fbIds         = fbids
					},
					callback = x =>
					{
						if (x.Status == GameServerResponseStatus.Ok)
						{
							foreach (var t in x.data)
							{
								// Each board is sorted by score, highest first.
								Array.Sort(t.list, (a, b) => b.score.CompareTo(a.score));
							}

							// Two requests for the same key can be in flight, so a later response
							// overwrites instead of calling Add, which would throw on the
							// duplicate key.
							if (!cacheLeaderboards.ContainsKey(cachedKey))
							{
								cacheLeaderboards.Add(cachedKey, x.data);
							}
							else
							{
								cacheLeaderboards[cachedKey] = x.data;
							}
						}

						callback.Invoke(x);
					}
				};

				Server.Post(request);
			}
			else
			{
				var leaderboard = new TournamentLeaderBoardResponse();
				leaderboard.SetStatus("ok");
				leaderboard.data = cacheLeaderboards[cachedKey];
				callback.Invoke(leaderboard);
			}
				
		}

		public void GetChampionsLeaderBoards(Action<ChampionsTournamentLeaderBoardResponse> callback, TournamentEventItem.TournamentType type, TeamLeaderboardTypes teamTableType = TeamLeaderboardTypes.general, string[] fbids = null )
		{
			int cachedKey = (int) type * 100 + (int) teamTableType;
			if (!cacheChempionsLeaderboards.ContainsKey(cachedKey))
			{
				var request = new ChampionsTournamentLeaderBoardRequest
				{
					path     = TournamentGameServerConstants.TOURNAMENT_CUP_LEADER_BOARD,
					
					callback = x =>
					{
						// Only an ok response with teams is cached, and its teams are ordered by
						// tid, highest first.
						if (x.Status == GameServerResponseStatus.Ok && x.data.teams != null )
						{
							Array.Sort(x.data.teams, (a, b) => b.tid.CompareTo(a.tid));

							if (!cacheChempionsLeaderboards.ContainsKey(cachedKey))
							{
								cacheChempionsLeaderboards.Add(cachedKey, x.data);
							}
							else
							{
								cacheChempionsLeaderboards[cachedKey] = x.data;
							}
						}

						callback.Invoke(x);
					}
				};

				Server.Post( request );
			}
			else
			{
				var leaderboard = new ChampionsTournamentLeaderBoardResponse();
				leaderboard.SetStatus("ok");
				leaderboard.data = cacheChempionsLeaderboards[cachedKey];
				callback.Invoke(leaderboard);
			}
		}

		public void GetChampionsLeaderBoardsByKey(Action<ChampionsTournamentLeaderBoardResponse> callback, string key)
		{
			// Lookups by key are never cached.
			var request = new ChampionsTournamentLeaderBoardByKeyRequest
			{
				path     = TournamentGameServerConstants.TOURNAMENT_CUP_LEADER_BOARD_BY_KEY,
				postData = new ChampionsTournamentLeaderboardTournamentRequestData
				{
					key = key
				},
				callback = callback
			};

			Server.Post(request);
		}
	}
}
