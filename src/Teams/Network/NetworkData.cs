/*
 * Plain serializable data classes carried as request bodies and response bodies for the team
 * membership and team chat calls; Unity's JsonUtility writes and reads their public fields, so
 * each field name is part of the JSON sent to or received from the server.
 */
using System;
using Teams.Network;
using UnityEngine;

namespace Teams.Network
{
    [Serializable]
    public class AddMemberRequestData : JSONUtilityData
    {
        public string userId;
        public bool isConfirm;
    }

    [Serializable]
    public class ChatCheckNewMessageRequestData : JSONUtilityData
    {
        public int teamId;
        /// <summary>
        /// Posted with teamId by TeamsGameServer.CheckChatNewMessages; the server's answer comes
        /// back as the single bool of ChatCheckNewMessagesResponse.
        /// </summary>
        public long lastMessageTime;
    }
}

namespace Teams
{
    [Serializable]
    public class ChatMessageDeleteData : JSONUtilityData
    {
        /// <summary>
        /// Only the message id is posted by TeamsGameServer.TeamDeleteMessage.
        /// </summary>
        public int id;
    }

    [Serializable]
    public class ChatMessageEditData : JSONUtilityData
    {
        public int id;
        public string text;
        public string type;
    }
}


namespace Teams.Network
{
    [Serializable]
    public class ChatMessageRequestData : JSONUtilityData
    {
        public string subject;
        public string text;
        public int teamId;
    }

    [Serializable]
    public class ChatMessageResponseData : JSONUtilityData
    {
        public int id;

        /// <summary>
        /// Send message unix time in milliseconds
        /// </summary>
        public long t;

        /// <summary>
        /// Subject type
        /// </summary>
        public string s;

        /// <summary>
        /// JSON Data Body
        /// </summary>
        public string m;

        /// <summary>
        /// User id
        /// </summary>
        public int uid;
    }

    [Serializable]
    public class ChatMessagesResponseData : JSONUtilityData
    {
        public long lastMessageTime;
        public ChatMessageResponseData[] messages;
    }
}
