/*
 * Stores analytics event packs on mobile as files and reads them back as request bodies.
 * SaveEvents writes one file per call into a folder per session on a background thread, and
 * GetSendData turns each path in jsonPaths into a RequestData holding the bare JSON array.
 */
using Backoffice;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyleTra
{
    using RequestData = Backoffice.RequestData;
    /// <summary>
    /// Хранилище событий аналитики для мобильных платформ
    /// </summary>
    public class CyleTraMobileStorage : MobileBackofficeStorage, ICyleTraStorage
    {
        /// <summary>
        /// Reused by every GetSendData call, so each call clears and refills the list it returned
        /// before.
        /// </summary>
        private List<RequestData> data = new List<RequestData>();

        public CyleTraMobileStorage()
        {
        }

        public void SaveEvents<T>(List<T> events, string sessionId, Action callback=null) where T : TrackerEventParams
        {
            System.Threading.Thread thread;

            // Read here on the calling thread, because Unity does not allow Application paths to
            // be read from a worker thread.
            string rootPath = Application.persistentDataPath;

            SaveList<T> saveObject = new SaveList<T>(events);

            thread = new System.Threading.Thread(() =>
            {
                string EventData = JsonUtility.ToJson(saveObject);

                string savePath = GetPath(rootPath, directoryPath);

                if (!Directory.Exists(savePath))
                    Directory.CreateDirectory(savePath);

                string sessionPath = savePath + '/' + sessionId;
                if (!Directory.Exists(sessionPath))
                    Directory.CreateDirectory(sessionPath);

                // The file name is the local time down to ten-thousandths of a second; IsEncrypt
                // picks encrypted .dat bytes or plain .json text.
                string filenameWithoutExt = sessionPath + '/' + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss_ffff");

                if (IsEncrypt)
                    File.WriteAllBytes(filenameWithoutExt + ".dat", SerializeHelper.Encrypt(EventData));
                else
                    File.WriteAllText(filenameWithoutExt + ".json", EventData);

                // The callback is not invoked on the worker thread; once the file is written it is
                // queued in m_SaveActions under a lock.
                if (callback != null)
                    lock (m_SaveActions)
                        m_SaveActions.Add(callback);
            });

            thread.Start();
        }

        public override List<RequestData> GetSendData()
        {
            this.data.Clear();
            for (int i = 0; i < jsonPaths.Count; i++)
            {
                string jsonPath = jsonPaths[i];
                string packedEvents = GetEventPack(jsonPath);
                // {"list":[a,b]} loses this prefix here and its last brace below, leaving [a,b];
                // anything empty after the cut is skipped.
                string events = packedEvents.Replace("{\"list\":", string.Empty);
                if (events.Length < 1)
                    continue;

                string data = events.Substring(0, events.Length - 1);

                if (!string.IsNullOrEmpty(data))
                    this.data.Add(new RequestData(jsonPath, data));
            }
            return this.data;
        }
    }
}
