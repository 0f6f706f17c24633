using System;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Networking;

namespace Advertising.Network
{
    /// <summary>
    /// Загружает текущий статус пользователя при запуске приложения.
    /// </summary>
    public static class AdvertisingUserStatusLoader
    {
        // Статические строки вынесиные в константы
        public const string APP_ID = "YOUR_APP_ID";
        public const string REQUEST_URL = "https://api.adserver.example/api/v1/advertise.init";
        public const string POST_DATA = "POST";
        public const string HEADER_NAME = "Content-Type";
        public const string HEADER_VALUE = "application/json";
        public const int RESPONSE_TIMEOUT = 5;
        
        /// <summary>
        /// Запрашивает серверную инфу о статусе пользователя. Для этого он должен быть залогинен.
        /// </summary>
        public static void Load()
        {
            var nativeUserStatus = new UserStatusRequestData
            {
                app_id = APP_ID,
                user_id = GameServer.Instance.GetActualId.ToString(),
                platform = GetPlatformId(),
                timestamp = DateTimeUtils.GetCurrentTime(),
                language = Application.systemLanguage.ToString()
            };

            var json = JsonUtility.ToJson(nativeUserStatus);
            var encodedData = System.Text.Encoding.UTF8.GetBytes(json);

            var request = UnityWebRequest.Post(REQUEST_URL, POST_DATA);
            request.uploadHandler = new UploadHandlerRaw(encodedData);
            request.SetRequestHeader(HEADER_NAME, HEADER_VALUE);
            request.timeout = RESPONSE_TIMEOUT;
            
            var asyncRequest = request.SendWebRequest();
            asyncRequest.completed += UserStatusCallbackHandler;
        }

        private static void UserStatusCallbackHandler(AsyncOperation operation)
        {
            var asyncRequest = operation as UnityWebRequestAsyncOperation;
            var request = asyncRequest.webRequest;
            if (!request.isNetworkError && !request.isHttpError)
            {
                var raw = request.downloadHandler.text;
                var data = JsonUtility.FromJson<UserStatusResponseData>(raw);
                MonoSingleton<StorageController>.Instance.data.adsData.s = data.inuse;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                var status = !string.IsNullOrEmpty(request.error) ? request.error : "None"; 
                var currentCachedStatus = MonoSingleton<StorageController>.Instance.data.adsData.s;
                Debug.LogErrorFormat("[AdvertisingUserStatusLoader.UserStatusCallbackHandler]::: Current UserStatus: {0}. Error: {1}. ResponseCode: {2}", 
                    !currentCachedStatus ? "Low" : "Great",
                    status, 
                    request.responseCode.ToString());
            }
            request.Dispose();
        }

        private static int GetPlatformId()
        {
#if UNITY_ANDROID
            return (int)Platform.Android;
#elif UNITY_IOS
            return (int)Platform.Ios;
#else
            return (int)Platform.NONE;
#endif
        }
    }

    /// <summary>
    /// POST запрос к рекламной платформе.
    /// </summary>
    public class UserStatusRequestData
    {
        public string app_id;
        public string user_id;
        public int platform;
        public int timestamp;
        public string language;
    }

    /// <summary>
    /// GET ответ от рекламной платформы.
    /// </summary>
    public class UserStatusResponseData
    {
        public bool inuse;
    }
}
