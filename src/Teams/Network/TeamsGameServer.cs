/*
 * Wraps each team and team chat endpoint of the game server behind one method. Every public method
 * builds a typed request object, sets its path from TeamsGameServerConstants, attaches a post body
 * where the endpoint takes one, and hands it to the injected IServer through Post. The request
 * callback is a multicast delegate that combines a private handler, which logs the response as
 * JSON when logging is enabled, with the caller's callback, so the log line comes first. FindTeam
 * also keeps each result per team name for 30 seconds of Time.fixedTime. KickMember also sends an
 * in-game letter to the kicked user right after posting.
 */
using System;
using System.Collections.Generic;
using Teams.Network;
using UnityEngine;

namespace Teams.Network
{
	/// <summary>
	/// Same fields as CreateTeamData; UpdateTeam posts it to team.update.
	/// </summary>
	public class UpdateTeamData: JSONUtilityData
    {
		public string name;
		public int aid;
		public string d;
        public int tt;
        public int ml;
	}

    public class TeamsGameServer
    {
		/// <summary>
		/// Seconds added to Time.fixedTime to get a cache entry's expiry; static, so every
		/// TeamsGameServer shares it.
		/// </summary>
		private static float cacheTime = 30;

		/// <summary>
		/// Last FindTeam response for one team name, with the Time.fixedTime value after which it
		/// is no longer served.
		/// </summary>
		class CachedTeams
        {
			public TeamsResponse res;
			public float time;
        }

		/// <summary>
		/// Keyed by the exact teamName string that was searched; entries are overwritten on each
		/// new server answer but never removed.
		/// </summary>
		Dictionary<string, CachedTeams> cachedTeams = new Dictionary<string, CachedTeams>();

        private bool LogEnabled { get; set; }
        private IServer Server { get; set; }

        public TeamsGameServer(bool logEnabled, IServer api)
        {
            this.Server = api;
            this.LogEnabled = logEnabled;
        }

        public void CreateTeam(CreateTeamData data, Action<BaseServerResponse> callback)
        {
            CreateTeamRequest request = new CreateTeamRequest();
            request.path = TeamsGameServerConstants.TEAMS_CREATE;
            request.postData = data;
            // Combining the method group with the caller's Action yields a delegate that runs
            // OnTeamCreated first and then the caller's callback; a null callback just leaves the
            // logger, which is why the test component can pass null.
            request.callback = OnTeamCreated + callback;
            Server.Post(request);
        }

        private void OnTeamCreated(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void UpdateTeam(UpdateTeamData data, Action<BaseServerResponse> callback)
        {
            UpdateTeamRequest request = new UpdateTeamRequest();
            request.path = TeamsGameServerConstants.TEAMS_UPDATE;
            request.postData = data;
            request.callback = OnTeamUpdated + callback;
            Server.Post(request);
        }

        private void OnTeamUpdated(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void GetMyTeam(Action<MyTeamResponse> callback)
        {
            // No postData is set: the request's body type is string and this endpoint gets no
            // body.
            MyTeamRequest request = new MyTeamRequest();
            request.path = TeamsGameServerConstants.TEAMS_MY;
            request.callback = OnGetMyTeam + callback;
            Server.Post(request);
        }

        private void OnGetMyTeam(MyTeamResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void ExitFromTeam(Action<BaseServerResponse> callback)
        {
            ExitFromTeamRequest request = new ExitFromTeamRequest();
            request.path = TeamsGameServerConstants.TEAMS_EXIT;
            request.callback = OnExitFromTeam + callback;
            Server.Post(request);
        }

        private void OnExitFromTeam(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void JoinTeam(TeamRequestData data, Action<TeamJoinResponse> callback)
        {
            JoinTeamRequest request = new JoinTeamRequest();
            request.path = TeamsGameServerConstants.TEAMS_JOIN;
            request.postData = data;
            // OnJoinTeam takes BaseServerResponse, and C# method group conversion lets it join an
            // Action<TeamJoinResponse> because TeamJoinResponse derives from BaseServerResponse.
            request.callback = OnJoinTeam + callback;
            Server.Post(request);
        }

        private void OnJoinTeam(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }


        public void GetTeamMembers(TeamRequestData data, Action<TeamMembersResponse> callback)
        {
            TeamMemdersRequest request = new TeamMemdersRequest();
            request.path = TeamsGameServerConstants.TEAMS_MEMBERS;
            request.postData = data;
            request.callback = OnGetTeamMemders + callback;
            Server.Post(request);
        }

        private void OnGetTeamMemders(TeamMembersResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }
        public void KickMember(KickMemberData data, Action<BaseServerResponse> callback)
        {
            KickMemberRequest request = new KickMemberRequest();
            request.path = TeamsGameServerConstants.TEAMS_KICK;
            request.postData = data;
            request.callback = OnKickMember + callback;

            // The letter below is sent right after Post, not from the response callback, so it
            // does not wait for or depend on the kick's result.
            Server.Post(request);
            var mm = SimpleMonoSingleton<MessagesManager>.Instance;
            string userId = data.userId.ToString();
            // Letter key; args supplies the team name as its single argument.
            string letterId = "Journal&Teams.KickTeamMember";
          
            
            // Read from the TeamsController's current team at call time, so a current team must be
            // set or this line throws before the letter is sent.
            string teamName = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam.Name.ToString();
            string[] args = new string[] { teamName };
            bool sendRestoration = false;

            // The completion callback ignores the success flag.
            mm.SendLetter(userId, letterId, args, sendRestoration, delegate (bool succes)
            {

            });
        }

        private void OnKickMember(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void AddMember(AddMemberRequestData data, Action<AddMemberResponse> callback)
        {
            AddMemberRequest request = new AddMemberRequest();
            request.path = TeamsGameServerConstants.TEAMS_ADD;
            request.postData = data;
            request.callback = OnAddMember + callback;
            Server.Post(request);
        }

        private void OnAddMember(AddMemberResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        /// <summary>
        /// On a cache hit the callback runs right inside FindTeam; otherwise it runs from the
        /// request callback after the server answers. Example: an answer stored at fixedTime 100
        /// expires at 130, so a call at 129.9 is served from the cache and a call at 130 goes to
        /// the server.
        /// </summary>
        public void FindTeam(FindTeamData data, Action<TeamsResponse> callback)
        {
			// Dictionary.ContainsKey throws ArgumentNullException for a null key, so data.teamName
			// must not be null; FindTeamData starts it as an empty string.
			if (cachedTeams.ContainsKey(data.teamName) && Time.fixedTime < cachedTeams[data.teamName].time)
            {
				if (callback != null) callback(cachedTeams[data.teamName].res);
				// Logged whatever LogEnabled is set to.
				Debug.Log("FROM CACHED");
				return;
            }
			
            FindTeamRequest request = new FindTeamRequest();
            request.path = TeamsGameServerConstants.TEAMS_FIND;
            request.postData = data;
            // The lambda reads data.teamName when the answer arrives, so the cache key is whatever
            // data holds at that moment; OnFindTeam runs before the caller's callback.
            request.callback = (TeamsResponse x) => 
			{ 
				OnFindTeam(data.teamName, x); 
				if (callback != null) callback(x); 
			};
            Server.Post(request);
        }

        /// <summary>
        /// Stores any response, whatever its status, and resets the expiry to now plus cacheTime
        /// whether the entry is new or replaced.
        /// </summary>
        private void OnFindTeam(string teamName, TeamsResponse response)
        {
			if (cachedTeams.ContainsKey(teamName))
			{
				cachedTeams[teamName].res = response;
				cachedTeams[teamName].time = Time.fixedTime + cacheTime;
			}
            else
            {
				cachedTeams.Add(teamName, new CachedTeams
				{
					time = Time.fixedTime + cacheTime,
					res = response,
				});
            }

			if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        private void OnTeamList(TeamsResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void TeamSendMessage(ChatMessageRequestData data, Action<BaseServerResponse> callback)
        {
            ChatMessageRequest request = new ChatMessageRequest();
            request.path = TeamsGameServerConstants.TEAMS_CHAT_SEND;
            request.postData = data;
            request.callback = OnTeamSendMessage + callback;
            Server.Post(request);
        }

        private void OnTeamSendMessage(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void TeamEditMessage(ChatMessageEditData data, Action<BaseServerResponse> callback)
        {
            ChatMessageEditRequest request = new ChatMessageEditRequest();
            request.path = TeamsGameServerConstants.TEAMS_CHAT_EDIT;
            request.postData = data;
            request.callback = OnTeamEditMessage + callback;
            Server.Post(request);
        }

        private void OnTeamEditMessage(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void TeamDeleteMessage(ChatMessageDeleteData data, Action<BaseServerResponse> callback)
        {
            ChatMessageDeleteRequest request = new ChatMessageDeleteRequest();
            request.path = TeamsGameServerConstants.TEAMS_CHAT_DELETE;
            request.postData = data;
            request.callback = OnTeamDeleteMessage + callback;
            Server.Post(request);
        }

        private void OnTeamDeleteMessage(BaseServerResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void GetChatMessages(Action<ChatMessagesResponse> callback)
        {
            ChatMessagesRequest request = new ChatMessagesRequest();
            request.path = TeamsGameServerConstants.TEAMS_CHAT_MESSAGES;
            // No body is posted; the request's body type is string.
            request.callback = OnGetMessages + callback;
            Server.Post(request);
        }

        private void OnGetMessages(ChatMessagesResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }

        public void CheckChatNewMessages(ChatCheckNewMessageRequestData data, Action<ChatCheckNewMessagesResponse> callback)
        {
            ChatCheckNewMessageRequest request = new ChatCheckNewMessageRequest();
            request.path = TeamsGameServerConstants.TEAMS_CHAT_CHECK_NEW_MESSAGES;
            request.postData = data;
            request.callback = OnCheckChatNewMessages + callback;
            Server.Post(request);
        }

        private void OnCheckChatNewMessages(ChatCheckNewMessagesResponse response)
        {
            if (LogEnabled) Debug.Log(JsonUtility.ToJson(response));
        }
    }

    /// <summary>
    /// Endpoint names used as request paths, plus numeric server error codes.
    /// </summary>
    internal class TeamsGameServerConstants
    {
        public const string TEAMS_CREATE = "team.create";
        public const string TEAMS_MY = "team.my";
        public const string TEAMS_EXIT = "team.exit";
        public const string TEAMS_KICK = "team.kick";
        public const string TEAMS_ADD = "team.add-member";
        public const string TEAMS_JOIN = "team.join";
        public const string TEAMS_MEMBERS = "team.members";
        public const string TEAMS_FIND = "team.find";
        public const string TEAMS_UPDATE = "team.update";
        public const string TEAMS_CHAT_SEND = "team.chat.send";
        public const string TEAMS_CHAT_EDIT = "team.chat.edit";
        public const string TEAMS_CHAT_MESSAGES = "team.chat.messages";
        public const string TEAMS_CHAT_CHECK_NEW_MESSAGES = "team.chat.have-a-new-message";
        public const string TEAMS_CHAT_DELETE = "team.chat.del";

        public const int ERROR_USER_IS_NOT_IN_TEAM = 104;
        public const int ERROR_FAILED_MIN_LEVEL = 105;
        public const int ERROR_FAILED_MAX_LEVEL = 106;
        public const int ERROR_USER_NOT_FOUND = 107;
    }
}
