/*
 * Data models for the team feature: the lives-help chat payload and its help counting, request
 * bodies, response wrappers that derive from BaseServerResponse and carry their payload in a field
 * named data, and one typed request class per endpoint. Each request class only fixes the body and
 * response type arguments of GameServerPostRequest; TeamsGameServer creates them and sets path,
 * body and callback. UIChatLivesGetMessageItem parses ChatRequestLivesData from a chat message's
 * text and calls its help checks with the controller's help target.
 */
using System;
using System.Collections.Generic;

namespace Teams
{
    using Network;
    /// <summary>
    /// JSON body of a lives-request chat message; th counts helpers, and helps lists their user ids
    /// so that no user counts twice.
    /// </summary>
    public class ChatRequestLivesData : JSONUtilityData
    {
        public string n;
        public string fb;
        public int aid;
        public List<string> helps = new List<string>();
        public int th;
        public bool used;

        /// <summary>
        /// Repeat calls from the same user change nothing. Example: with helps empty and th 0,
        /// calling Help("7") twice leaves helps ["7"] and th 1.
        /// </summary>
        public void Help(string userId)
        {
            if (!helps.Contains(userId))
            {
                th++;
                helps.Add(userId);
            }
        }

        /// <summary>
        /// False when this user already helped, the lives were already taken, or th has reached the
        /// target. Example: with a target of 5 and th 5, any new user gets false.
        /// </summary>
        public bool CanHelp(string userId, int maxTeamHelpCount)
        {
            return !(helps.Contains(userId) || used || th >= maxTeamHelpCount);
        }

        /// <summary>
        /// True only once th has reached the target and the lives are not yet taken. Example: with
        /// a target of 5, th 4 gives false; th 5 with used false gives true; after used is set it
        /// is false again.
        /// </summary>
        public bool CanGetHelp(int maxTeamHelpCount)
        {
            return !used && th >= maxTeamHelpCount;
        }
    }
}

namespace Teams.Network
{
    [Serializable]
    public class ChatUserData : JSONUtilityData
    {
        public string n;
        public string fb;
        public int lvl;
        public int aid;
    }

    [Serializable]
    public class CreateTeamData : JSONUtilityData
    {
        public string name;
        public int aid;
        public string d;
        public int tt;
        public int ml;
    }

    [Serializable]
    public class FindTeamData : JSONUtilityData
    {
        /// <summary>
        /// The empty-string default keeps FindTeam's cache key non-null unless a caller assigns
        /// null.
        /// </summary>
        public string teamName = string.Empty;
    }

    public class JoinedWantsChatUserData : ChatUserData
    {
        public int d; // 0 - reject, 1 - accept
        public string t; // Unix time
    }

    [Serializable]
    public class JoinRequestResponseData : JSONUtilityData
    {
        public int id;
        public string name;
        public string fb;
        public int aid;
        public int level;
    }

    [Serializable]
    public class KickMemberData : JSONUtilityData
    {
        public string userId;
    }

    [Serializable]
    public class MyTeamResponseData : JSONUtilityData
    {
        public string name;
        public int ce;
        public int aid;
        public string d;
        /// <summary>
        /// Starts at -1 rather than 0, the same as TeamResponseData.tid.
        /// </summary>
        public int tid = -1;
        public string lg;
        public int tt;
        public int ml;
        public int mc;
        public int pw;
        public JoinRequestResponseData[] jr;
        public TeamMemberData[] members;
    }

    [Serializable]
    public class TeamJoinResponse : BaseServerResponse
    {
        public int data;
    }

    [Serializable]
    public class TeamMemberData : JSONUtilityData
    {
        /// <summary>
        /// User ID
        /// </summary>
        public int id;
        public string name;
        /// <summary>
        /// Avatar Id
        /// </summary>
        public int aid;
        /// <summary>
        /// Facebook ID
        /// </summary>
        public string fb;
        /// <summary>
        /// Current player level
        /// </summary>
        public int level;
        /// <summary>
        /// How many times helped in collecting lives
        /// </summary>
        public int teamHelps;
        public string teamStatus;
        /// <summary>
        /// Is the user online now?
        /// </summary>
        public bool on;
        /// <summary>
        /// Time when the user was last online
        /// </summary>
        public long online;
    }

    [Serializable]
    public class TeamMembersResponse : BaseServerResponse
    {
        /// <summary>
        /// One entry per team member, in the order the server sends them.
        /// </summary>
        public TeamMemberData[] data;
    }

    [Serializable]
    public class TeamRequestData : JSONUtilityData
    {
        public int teamId;
    }

    [Serializable]
    public class TeamResponseData : JSONUtilityData
    {
        public string name;
        public int ce;
        public int aid;
        public string d;
        public int tid = -1;
        public string lg;
        public int tt;
        public int ml; /* min level */
        public int pw;
        public int mc; /* members count */
    }

    [Serializable]
    public class MyTeamResponse : BaseServerResponse
    {
        public MyTeamResponseData data;
    }


    [Serializable]
    public class AddMemberResponse : BaseServerResponse
    {
        public bool data;
    }

    [Serializable]
    public class TeamsResponse : BaseServerResponse
    {
        public TeamResponseData[] data;
    }

    [Serializable]
    public class ChatMessagesResponse : BaseServerResponse
    {
        public ChatMessagesResponseData data;
    }

    [Serializable]
    public class ChatCheckNewMessagesResponse : BaseServerResponse
    {
        public bool data;
    }

    /// <summary>
    /// In each request class below the first type argument is the post body and the second is the
    /// response the callback receives; a string body marks an endpoint that TeamsGameServer posts
    /// without setting postData.
    /// </summary>
    [Serializable]
    public class CreateTeamRequest : GameServerPostRequest<CreateTeamData, BaseServerResponse>
    {
        public CreateTeamRequest()
        {
        }
    }

    [Serializable]
    public class UpdateTeamRequest : GameServerPostRequest<UpdateTeamData, BaseServerResponse>
    {
        public UpdateTeamRequest()
        {
        }
    }

    [Serializable]
    public class MyTeamRequest : GameServerPostRequest<string, MyTeamResponse>
    {
        public MyTeamRequest()
        {
        }
    }

    [Serializable]
    public class ExitFromTeamRequest : GameServerPostRequest<string, BaseServerResponse>
    {
        public ExitFromTeamRequest()
        {
        }
    }

    [Serializable]
    public class JoinTeamRequest : GameServerPostRequest<TeamRequestData, TeamJoinResponse>
    {
        public JoinTeamRequest()
        {
        }
    }

    [Serializable]
    public class TeamMemdersRequest : GameServerPostRequest<TeamRequestData, TeamMembersResponse>
    {
        public TeamMemdersRequest()
        {
        }
    }

    [Serializable]
    public class KickMemberRequest : GameServerPostRequest<KickMemberData, BaseServerResponse>
    {
        public KickMemberRequest()
        {
        }
    }

    public class AddMemberRequest : GameServerPostRequest<AddMemberRequestData, AddMemberResponse>
    {
        public AddMemberRequest()
        {
        }
    }

    [Serializable]
    public class FindTeamRequest : GameServerPostRequest<FindTeamData, TeamsResponse>
    {
        public FindTeamRequest()
        {
        }
    }

    [Serializable]
    public class TeamListRequest : GameServerPostRequest<string, TeamsResponse>
    {
        public TeamListRequest()
        {
        }
    }

    #region Chat Requests

    [Serializable]
    public class ChatMessageRequest : GameServerPostRequest<ChatMessageRequestData, BaseServerResponse>
    {
        public ChatMessageRequest()
        {
        }
    }

    [Serializable]
    public class ChatMessageEditRequest : GameServerPostRequest<ChatMessageEditData, BaseServerResponse>
    {
        public ChatMessageEditRequest()
        {
        }
    }

    [Serializable]
    public class ChatMessageDeleteRequest : GameServerPostRequest<ChatMessageDeleteData, BaseServerResponse>
    {
        public ChatMessageDeleteRequest()
        {
        }
    }

    [Serializable]
    public class ChatMessagesRequest : GameServerPostRequest<string, ChatMessagesResponse>
    {
        public ChatMessagesRequest()
        {
        }
    }

    [Serializable]
    public class ChatCheckNewMessageRequest : GameServerPostRequest<ChatCheckNewMessageRequestData, ChatCheckNewMessagesResponse>
    {
        public ChatCheckNewMessageRequest()
        {
        }
    }

    #endregion Chat Requests
}
