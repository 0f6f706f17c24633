/*
 * Login reply envelope: data carries the user id, token and session, string lists ab and abEvents,
 * new-user and gdpr flags, the client ip, and a list of MaxLevelData entries.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Server;
using UnityEngine;

[Serializable]
public class LoginResponse : BaseServerResponse
{
    public LoginData data;

    [Serializable]
    public class LoginData
    {
        public string id;
        public string token;
        public string session;
        public string reason;
        public string[] ab;
        public string[] abEvents;
        public bool isNewUser;
        public string ip;
        public bool gdpr;
        public List<MaxLevelData> maxLevels;
    }

    [Serializable]
    public class MaxLevelData
    {
        public int bmin;
        public int bmax;
        public int dep;
        public int ndep;
    }
}
