/*
 * Plain data holders for a social friend entry and for a request naming recipient ids, sender,
 * operation and localization key.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class Friend
{
    public FacebookActions.FriendInfo UserInfo;

    public string Key { get; set; }

    public string LocalizationName { get; set; }
}

public class Request
{
    public Request ()
    {
        // Ids starts as an empty list so callers can add to it directly.
        this.Ids = new List<string> ();
    }

    public List<string> Ids;

    public string SenderName;

    public string SenderId;

    public string Operation;

    public string LocalizationName { get; set; }

    public string Key;
}
