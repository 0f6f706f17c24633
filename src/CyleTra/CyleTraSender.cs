/*
 * Posts a JSON string to a URL from a coroutine and hands the caller a typed response built from
 * the status code and body. Post passes PostCoroutine to InvokeHelper. When the request ends, a
 * new T is created and its Set fills Status and Message. Subclasses then parse the body: Responce
 * as one object, and BulkResponce as an array of per-item results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace CyleTra
{
    /// <summary>
    /// Класс отправки в трекер аналитики
    /// </summary>
    public class CyleTraSender
    {
        public CyleTraSender()
        {
        }

        #region POST_SEND_ANALYTICS
        public void Post<T> (string url, string request, bool isTest, Action<T> callback) where T : BaseResponce, new()
        {
            InvokeHelper.Invoke(PostCoroutine(url, request,isTest ,callback));
        }

        /// <summary>
        /// Отправка и проверка события
        /// </summary>
        /// <param name="url">Адрес</param>
        /// <param name="postData">Данные запроса</param>
        IEnumerator PostCoroutine<T>(string url, string postData, bool isTest, Action<T> callback) where T : BaseResponce, new()
        {
            // The body goes out as raw UTF-8 bytes with a JSON content type, replacing the form
            // upload handler that UnityWebRequest.Post builds from the string.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(postData);

            using (UnityEngine.Networking.UnityWebRequest webRequest = UnityEngine.Networking.UnityWebRequest.Post(url, postData))
            {
                webRequest.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(data);
                webRequest.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
                webRequest.SetRequestHeader("Content-Type", "application/json");

                // There is no error branch, so the callback runs after any finished request; with
                // no server reply responseCode is 0, which maps to NO_INTERNET.
                yield return webRequest.SendWebRequest();

                T responce = new T();
                responce.Set(webRequest.responseCode, webRequest.downloadHandler.text);
                if (callback != null)
                    callback(responce);
            }
        }
        #endregion

        public class BaseResponce
        {
            public BaseResponce() { }

            #region MAIN_DATA
            public string Message { get; set; }
            public Status Status { get; set; }
            #endregion

            public virtual void Set(long responceCode, string downloadhandlerText)
            {
                // The code is cast directly, so a code with no named member, such as 403, still
                // yields a Status value, just an unnamed one.
                Status = (Status)responceCode;
                Message = downloadhandlerText;
            }
        }

        #region RESPONCE_CLASSES
        public class Responce : BaseResponce
        {
            #region MAIN_SETTINGS
            [Serializable]
            public class ResponceData
            {
                /// <summary>
                /// JsonUtility matches names exactly, so the body needs these lowercase keys,
                /// unlike the capitalized fields of BulkResponce items.
                /// </summary>
                public bool acknowledged;
                public long timestamp;
            }
            #endregion

            #region MAIN_DATA
            public Responce() { }

            public ResponceData Data { get; set; }
            #endregion

            public override void Set(long responceCode, string downloadhandlerText)
            {
                base.Set(responceCode, downloadhandlerText);

                Data = new ResponceData();

                // Fields absent from the body keep their defaults; a body that is not JSON leaves
                // them all at their defaults.
                try
                {
                    JsonUtility.FromJsonOverwrite(downloadhandlerText, Data);
                }
                catch (ArgumentException)
                {
                    Data = new ResponceData();
                }
            }
        }

        public class BulkResponce : BaseResponce
        {
            #region MAIN_SETTINGS
            [Serializable]
            public class ResponceList
            {
                #region RESPONCE_DATA
                [Serializable]
                public class ResponceData
                {
                    public bool Acknowledged;
                    public long Timestamp;

                    public string[] Errors = new string[] { };
                    public string[] Warnings = new string[] { };

                    public string Request;
                }
                #endregion

                [SerializeField]
                private List<ResponceData> data = new List<ResponceData>();
                /// <summary>
                /// The index must be in 0..Count-1, or the list throws ArgumentOutOfRangeException.
                /// </summary>
                public ResponceData this[int index]
                {
                    get
                    {
                        return data[index];
                    }
                }

                public int Count
                {
                    get
                    {
                        return data.Count;
                    }
                }
            }
            #endregion

            #region MAIN_DATA
            public BulkResponce() { }

            public ResponceList Data { get; set; }
            #endregion

            public override void Set(long responceCode, string downloadhandlerText)
            {
                base.Set(responceCode, downloadhandlerText);

                Data = new ResponceList();

                // A null or empty body leaves Data as an empty list, so Count is 0.
                if (!string.IsNullOrEmpty(downloadhandlerText))
                {
                    // JsonUtility cannot parse a top-level array, so the body is wrapped to fill
                    // the private data field: [{"Acknowledged":true}] becomes
                    // {"data":[{"Acknowledged":true}]}, giving Count 1.
                    string formatResponce = "{\"data\":" + downloadhandlerText + "}";
                    try
                    {
                        JsonUtility.FromJsonOverwrite(formatResponce, Data);
                    }
                    catch (ArgumentException)
                    {
                        // A body that is not valid JSON ends with an empty list instead of an
                        // exception.
                        Data = new ResponceList();
                    }
                }
            }
        }
        #endregion

        #region SEND_ENUMS
        /// <summary>
        /// Based on long so that responseCode casts straight in; only these values carry names.
        /// </summary>
        public enum Status : long
        {
            UNKNOWN_ERROR = -1,
            NO_INTERNET = 0,
            OK = 200,
            NOT_JSON = 400,
            INTERNAL_ERROR = 500,
            WRONG_URL = 404,
        };
        #endregion
    }
}
