/*
 * Keeps pending backoffice events in PlayerPrefs as one JSON array string stored under the key
 * passed to Init. SaveEvents appends to that stored array, ReadEvents copies it into eventPacks,
 * GetSendData wraps eventPacks in a single RequestData and RemoveEvents clears both. Init must
 * come first so the key is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Backoffice
{
    public class WebGLBackofficeStorage : IBackofficeStorage
    {
        protected string directoryPath;
        protected string eventPacks;

        protected List<Action> m_SaveActions = new List<Action>();
        /// <summary>
        /// Encryption is not supported here: the getter always returns false and the setter
        /// discards its value.
        /// </summary>
        public bool IsEncrypt
        {
            get => false;
            set { }
        }  

        public List<Action> GetSaveActions()
        {
            return m_SaveActions;
        }

        public void Init(string directoryPath)
        {
            this.directoryPath = directoryPath;
            
            ReadEvents();
        }

        public virtual List<RequestData> GetSendData()
        {
            var requestDataList = new List<RequestData>();

            if (!string.IsNullOrEmpty(eventPacks))
            {
                requestDataList.Add(new RequestData(directoryPath,eventPacks));
            }
            return requestDataList;
        }

        /// <summary>
        /// The pack argument is ignored; the whole stored array is dropped, since this storage
        /// keeps only one.
        /// </summary>
        public void RemoveEvents(string pack)
        {
            eventPacks = string.Empty;
            PlayerPrefs.DeleteKey(directoryPath);
        }

        public void ReadEvents()
        {
            eventPacks = PlayerPrefs.GetString(directoryPath);
        }

        /// <summary>
        /// Writes straight to PlayerPrefs and does not refresh eventPacks, so GetSendData sees new
        /// events only after ReadEvents runs again. The callback, even when null, is queued in
        /// m_SaveActions rather than invoked.
        /// </summary>
        public void SaveEvents(object[] events, string sessionId, Action callback = null)
        {
            var eventJson = SerializeHelper.ToJson(events);

            var currentPack = PlayerPrefs.GetString(directoryPath);

            if (!string.IsNullOrEmpty(currentPack))
            {
                // Joins two JSON arrays into one: the trailing ']' of the stored array is dropped
                // and the new array's leading '[' becomes a comma. For example, [a] + [b] gives [a,b].
                // No comma is added when either array is empty.
                var head = currentPack.Remove(currentPack.Length - 1);
                var tail = eventJson.Substring(1);
                currentPack = head + (head.EndsWith("[") || tail.StartsWith("]") ? "" : ",") + tail;

                PlayerPrefs.SetString(directoryPath, currentPack);
            }
            else
            {
                PlayerPrefs.SetString(directoryPath, eventJson);
            }

            m_SaveActions.Add(callback);
        }

        public void SaveLog(string log)
        {
            if (!string.IsNullOrEmpty(log))
                Debug.Log(log);
        }
    }
}
