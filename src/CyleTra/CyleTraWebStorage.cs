/*
 * Keeps analytics event packs for WebGL as one growing JSON string in PlayerPrefs under
 * directoryPath. SaveEvents appends each new list to that string, and GetSendData returns at most
 * one RequestData holding the bare array.
 */
using Backoffice;
using System.Collections.Generic;
using UnityEngine;

namespace CyleTra
{
    using RequestData = Backoffice.RequestData;
    /// <summary>
    /// Хранилище событий аналитики для WebGL
    /// </summary>
    public class CyleTraWebStorage : WebGLBackofficeStorage, ICyleTraStorage
    {
        public CyleTraWebStorage() { }
        
        public void SaveEvents<T>(List<T> events, string sessionId, System.Action callback = null) where T : TrackerEventParams
        {
            SaveList<T> saveObject = new SaveList<T>(events);
            string EventData = JsonUtility.ToJson(saveObject);
            string queuedEvents = PlayerPrefs.GetString(directoryPath);
            if (!string.IsNullOrEmpty(queuedEvents))
            {
                // Joins the packs: the queued JSON loses its closing "]}" and the new one loses everything
                // up to its first '[', so {"list":[a]} plus {"list":[b]} gives {"list":[a,b]}.
                queuedEvents = queuedEvents.Remove(queuedEvents.Length - 2) + "," + EventData.Substring(EventData.IndexOf('[') + 1);
                PlayerPrefs.SetString(directoryPath, queuedEvents);
            }
            else
            {
                PlayerPrefs.SetString(directoryPath, EventData);
            }
            // Saving is synchronous, so the callback is queued right after the string is stored.
            m_SaveActions.Add(callback);
        }

        public override List<RequestData> GetSendData()
        {
            var DTOs = new List<RequestData>();
            // This is the same unwrapping as on mobile: once the prefix and the last character are
            // cut, {"list":[a,b]} becomes [a,b]. An empty remainder gives an empty result.
            string queuedEvents = eventPacks.Replace("{\"list\":", string.Empty);
            if (queuedEvents.Length < 1)
                return DTOs;
            string data = queuedEvents.Substring(0, queuedEvents.Length - 1);
            if (!string.IsNullOrEmpty(data))
                DTOs.Add(new RequestData(directoryPath, data));
            return DTOs;
        }
    }
}
