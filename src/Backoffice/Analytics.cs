/*
 * Collects analytics events in memory, stamps each with a session id and a running order, writes
 * them in batches through the storage object and posts stored batches to a server. Events go from
 * AddEvent or AddEventPreviusSession into the in-memory pack, then SaveEvents moves them to files,
 * and SendEvents posts those files through BackofficeSender, whose reply callback deletes accepted
 * files and checks the reply. The id of the last saved session and its next order number persist
 * in PlayerPrefs, so events recorded in a later run can still continue that session. Responce
 * turns a reply body into either a per-event list or a single result object.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

namespace Backoffice
{
    public class Analytics
    {
        private bool logEnabled;
        private string sessionId;
        /// <summary>
        /// Order counter for the current session; AddEvent increments it before use, so the first
        /// event gets order 1.
        /// </summary>
        private int eventCount;
        /// <summary>
        /// Next order number for events filed under the previous session; loaded from PlayerPrefs
        /// in the constructor and advanced after each use.
        /// </summary>
        private int lastEventCount;
        /// <summary>
        /// Read once in the constructor, so it keeps the previous run's id even after SaveEvents
        /// overwrites LastSessionId with the current one.
        /// </summary>
        private string lastSessionId;
        private IBackofficeStorage storage;
        private BackofficeEventPack events;
        private BackofficeSender sender;

        public string Url
        {
            get => sender.url;
            set => sender.url = value;
        }

        public string AuthorizationToken
        {
            get => sender.authorizationToken;
            set => sender.authorizationToken = value;
        }

        /// <summary>
        /// Storage checks this only when writing, so files saved earlier keep their format and are
        /// still read back by their extension.
        /// </summary>
        public bool IsEncrypt
        {
            get => storage.IsEncrypt;
            set => storage.IsEncrypt = value;
        }

        public bool LogEnabled
        {
            get => logEnabled;
            set => logEnabled = value;
        }

        public string CurrentSessionId => sessionId;

        /// <summary>
        /// Each set writes to PlayerPrefs and saves to disk at once; the getter gives an empty
        /// string until the key has been written.
        /// </summary>
        public string LastSessionId
        {
            get => PlayerPrefs.HasKey("BackofficeBraredexSessionHistoryKey") ? PlayerPrefs.GetString("BackofficeBraredexSessionHistoryKey") : String.Empty;
            set
            {
                PlayerPrefs.SetString("BackofficeBraredexSessionHistoryKey", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Gives 0 when the key has never been written.
        /// </summary>
        public int LastEventOrder
        {
            get => PlayerPrefs.HasKey("BackofficeBraredexSessionHistoryEventOrder") ? PlayerPrefs.GetInt("BackofficeBraredexSessionHistoryEventOrder") : 0;
            set
            {
                PlayerPrefs.SetInt("BackofficeBraredexSessionHistoryEventOrder", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Storage Init scans session folders left on disk, so earlier unsent batches are queued
        /// for sending right away, and the previous-session values are read here before any
        /// SaveEvents can overwrite them.
        /// </summary>
        public Analytics()
        {
            this.events = new BackofficeEventPack();
            this.storage = new MobileBackofficeStorage();
            this.storage.Init("backofficeBraredex");

            this.lastEventCount = LastEventOrder;
            this.lastSessionId = LastSessionId;
            this.sender = new BackofficeSender();
            // A fresh 100-character id marks every event this instance records through AddEvent.
            sessionId = GetRandomString(100);
        }

        /// <summary>
        /// Builds the string character by character, taking each one by index into alphabet from a
        /// System.Random created for this call.
        /// </summary>
        public static string GetRandomString(int length)
        {
            string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz0123456789";
            StringBuilder builder = new StringBuilder();
            Random random = new Random();
            for (int i = 0; i < length; i++)
            {
                int randomInd = random.Next(0, alphabet.Length - 1);
                builder.Append(alphabet[randomInd]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Continues the previous session's sequence: if the last saved batch ended at order 7,
        /// LastEventOrder holds 8, so this event gets 8 and the next one 9. Unlike AddEvent, the
        /// counter advances after use.
        /// </summary>
        public void AddEventPreviusSession(SessionEventParams.EventParams eventParams)
        {
            eventParams.session_id = lastSessionId;
            eventParams.event_order = lastEventCount;
            events.Add(eventParams);
            if (LogEnabled)
            {
                Debug.Log("LAST SESSION ID" + lastSessionId);
                storage.SaveLog(SerializeHelper.ToJson(eventParams));
            }

            lastEventCount++;
        }

        /// <summary>
        /// Orders within a session start at 1 and rise by one per call; with logging on, each
        /// event's JSON is also appended to the storage debug log.
        /// </summary>
        public void AddEvent(SessionEventParams.EventParams eventParams)
        {
            eventCount++;
            eventParams.session_id = sessionId;
            eventParams.event_order = eventCount;
            events.Add(eventParams);
            if (LogEnabled)
            {
                storage.SaveLog(SerializeHelper.ToJson(eventParams));
            }
        }

        /// <summary>
        /// Does nothing when the pack is empty. It stores one past the last queued order (last
        /// order 5 stores 6) and the current id as the previous session, then hands off; ToArray
        /// gives the storage thread its own array, so clearing the pack right after does not empty
        /// the batch being written. The callback does not run here but comes back through
        /// GetSaveActions.
        /// </summary>
        public void SaveEvents(Action callback = null)
        {
            if (events.Count > 0 && !String.IsNullOrEmpty(sessionId))
            {
                LastEventOrder = events[events.Count - 1].event_order + 1;
                LastSessionId = sessionId;
                storage.SaveEvents(events.ToArray(), sessionId, callback);
                events.Clear();
            }
        }

        /// <summary>
        /// Hands back save callbacks whose files the storage threads have finished writing, for the
        /// caller to run on its own thread.
        /// </summary>
        public List<Action> GetSaveActions()
        {
            return storage.GetSaveActions();
        }

        public void ReadEvents()
        {
            storage.ReadEvents();
        }

        /// <summary>
        /// Posts each stored batch as its own request; replies arrive later through the sender's
        /// coroutine, one callback per batch.
        /// </summary>
        public void SendEvents(Action<Responce> callback = null)
        {
            List<RequestData> sendData = storage.GetSendData();
            for (int i = 0; i < sendData.Count; i++)
            {
                var request = sendData[i];
                sender.Post(request.postData, responce =>
                {
                    // Only these statuses delete the file; for any other status the file stays on
                    // disk to be sent again later.
                    if (responce.status == Status.OK || responce.status == Status.NOT_JSON ||
                        responce.status == Status.UNKNOWN_ERROR)
                    {
                        storage.RemoveEvents(request.path);
                    }

                    // LogResponce can throw, and it runs before the caller's callback, so a bad
                    // reply skips the callback after the file has already been deleted.
                    LogResponce(responce);
                    if (callback != null)
                    {
                        callback(responce);
                    }
                });
            }
        }

        /// <summary>
        /// Turns a reply into log lines or exceptions: UNKNOWN_ERROR throws at once, a per-event
        /// list throws as soon as an event has invalid fields or an error message, and a
        /// single-object reply always throws with its success flag and message. Entries with no
        /// problems are logged only when logging is on.
        /// </summary>
        void LogResponce(Responce responce)
        {
            if (responce.status == Status.UNKNOWN_ERROR)
                throw new Exception(
                    $"Bad responce: {responce.status} Code: {(int) responce.status} Message: {responce.message}");
            // The throw sits inside the loop, so the first event with a problem stops it and later
            // events are not checked. An empty but non-null InvalidFields array still adds the
            // event name and leads to the throw.
            var resend = string.Empty;
            if (responce.eventsInfo != null)
            {
                for (int i = 0; i < responce.eventsInfo.events.Count; i++)
                {
                    var eventInfo = responce.eventsInfo.events[i];
                    if (eventInfo.InvalidFields != null)
                    {
                        resend += eventInfo.event_name + ' ';
                        for (int j = 0; j < eventInfo.InvalidFields.Length; j++)
                        {
                            resend += eventInfo.InvalidFields[j] + ' ';
                        }
                    }

                    if (!String.IsNullOrEmpty(eventInfo.ErrorMessage))
                    {
                        var errorString = resend;
                        resend = errorString + '\n' + eventInfo.ErrorMessage + '\n';
                    }

                    if (LogEnabled && eventInfo.InvalidFields == null && String.IsNullOrEmpty(eventInfo.ErrorMessage))
                        Debug.Log(
                            $"{eventInfo.event_name} status: {eventInfo.status} clien_ts: {eventInfo.client_ts}");
                    if (!String.IsNullOrEmpty(resend)) throw new Exception(resend);
                }
            }
            else if (responce.responceInfo != null)
            {
                throw new Exception(
                    $"Wrong events:  Success: {responce.responceInfo.success} Message: {responce.responceInfo.message}");
            }
        }
    }

    [Serializable]
    public class BackofficeEventPack : List<SessionEventParams.EventParams>
    {
    }

    /// <summary>
    /// The endpoint and token are read when each request is built, so changing them affects only
    /// later posts.
    /// </summary>
    public class BackofficeSender
    {
        public string url;
        public string authorizationToken;

        /// <summary>
        /// Starts the request as a coroutine through InvokeHelper and returns before any reply
        /// arrives.
        /// </summary>
        public void Post(string request, Action<Responce> callback)
        {
            InvokeHelper.Invoke(PostCoroutine(request, callback));
        }

        /// <summary>
        /// Sends the UTF-8 JSON body with a bearer authorization header, waits for the request to
        /// finish, then wraps the status code and body text in a Responce and passes it to the
        /// callback before the request is disposed.
        /// </summary>
        System.Collections.IEnumerator PostCoroutine(string postData, Action<Responce> callback)
        {
            var postDataBytes = Encoding.UTF8.GetBytes(postData);
            using (var www = UnityEngine.Networking.UnityWebRequest.Post(url, UnityEngine.Networking.UnityWebRequest.kHttpVerbPOST))
            {
                // Replaces the upload handler that UnityWebRequest.Post built from its string
                // argument, so the raw JSON bytes become the body.
                www.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(postDataBytes);

                www.SetRequestHeader("authorization", "Bearer " + this.authorizationToken);
                www.SetRequestHeader("Accept", "application/json, text/plain, */*");
                www.SetRequestHeader("Content-type", "application/json");

                yield return www.SendWebRequest();
                Responce responce = new Responce(www.responseCode, www.downloadHandler.text);
                if (callback != null)
                {
                    callback.Invoke(responce);
                }
            }
        }
    }

    /// <summary>
    /// Pairs a stored file's path with its contents, so a successful send can delete the right
    /// file.
    /// </summary>
    public class RequestData
    {
        public string path;
        public string postData;

        public RequestData(string path, string postData)
        {
            this.path = path;
            this.postData = postData;
        }
    }

    [Serializable]
    public class Responce
    {
        public string message;
        public Status status;
        public ResponceInfo responceInfo;
        public EventsInfo eventsInfo;

        /// <summary>
        /// The HTTP code is cast straight to Status, and the body is parsed only for OK. A bare
        /// JSON array is wrapped as {"events":[...]} because JsonUtility cannot parse a top-level
        /// array, and an object goes to responceInfo. At most one of the two is set, since
        /// IsJsonArray rejects text that starts with '{'.
        /// </summary>
        public Responce(long responceCode, string message)
        {
            this.message = message;
            status = (Status) responceCode;
            if (status == Status.OK)
            {
                if (message.IsJsonArray())
                {
                    string json = "{\"events\":" + message + "}";
                    eventsInfo = JsonUtility.FromJson<EventsInfo>(json);
                }

                if (message.IsJsonObject())
                {
                    responceInfo = JsonUtility.FromJson<ResponceInfo>(message);
                }
            }
        }
    }

    [Serializable]
    public class EventsInfo
    {
        /// <summary>
        /// The name must match the "events" key that the Responce constructor wraps around the
        /// array.
        /// </summary>
        public List<EventInfo> events = new List<EventInfo>();
    }

    [Serializable]
    public class ResponceInfo
    {
        public bool success;
        public string message;
    }

    /// <summary>
    /// JsonUtility fills these fields by name, so each field name must match the key in the
    /// server's per-event reply.
    /// </summary>
    [Serializable]
    public class EventInfo
    {
        public string event_name;
        public bool status;
        public long client_ts;
        public string[] InvalidFields;
        public string ErrorMessage;
    }
}
