/*
 * Tests internet reachability by downloading a fixed page within a time limit. It calls back true
 * only when the download finished without an error.
 */
using System;
using System.Collections;
using UnityEngine;

public class NetworkUtilities : MonoSingleton<NetworkUtilities>
{
    public static void CheckInternetConnection(Action<bool> callback)
    {
        NetworkUtilities.CreateInstance(true).CheckInternetConnection("https://m.facebook.com/", 5, callback);
    }

    public void CheckInternetConnection(string url, int timeout, Action<bool> callback)
    {
        StartCoroutine(CheckInternetConnectionCoroutine(url, timeout, callback));
    }

    private IEnumerator CheckInternetConnectionCoroutine( string url, int timeout, Action<bool> callback )
    {
        float startTime = Time.time;
        WWW www = new WWW( url );

        // Polls once per frame. A start at Time.time 10 with timeout 5 stops waiting at 15, and a
        // request still unfinished then yields false.
        while ( !www.isDone && Time.time < startTime + timeout )
        {
            yield return null;
        }

        callback( www.isDone && www.error == null );
    }
}
