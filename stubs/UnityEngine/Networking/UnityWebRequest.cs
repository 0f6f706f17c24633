// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (+ UnityWebRequestAsyncOperation,
// UnityWebRequestTexture): real HTTP through HttpClient on a background task (see HttpBackend: loopback hosts and
// local files only). SendWebRequest returns an operation that completes on the first frame after the task has
// finished and no hold of a test's (StandIn.Requests) keeps it; the request's results (responseCode, error,
// downloadHandler data) are set then.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        Task<HttpResult> m_Task;
        CancellationTokenSource m_Abort;
        UnityWebRequestAsyncOperation m_Operation;
        bool m_AllowFolder;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        /// <summary>
        /// This never yields DataProcessingError, unlike Unity, which reports it when a download
        /// handler fails to process the received data.
        /// </summary>
        public Result result
        {
            get
            {
                if (!isDone) return Result.InProgress;
                if (isNetworkError) return Result.ConnectionError;
                if (isHttpError) return Result.ProtocolError;
                return Result.Success;
            }
        }

        /// <summary>
        /// Unity reports the fraction of body bytes received so far. Here it stays 0 for the whole
        /// transfer and jumps to 1 only once the request is done.
        /// </summary>
        public float downloadProgress => isDone ? 1f : (m_Task != null ? 0f : -1f);

        // ---- factories --------------------------------------------------------------------------------

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        // The string is URL-encoded and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData)
        {
            var payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(HttpBackend.Escape(postData));
            var up = new UploadHandlerRaw(payload) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var up = new UploadHandlerRaw(formData != null ? formData.data : null);
            if (formData != null)
            {
                string ct;
                if (formData.headers.TryGetValue("Content-Type", out ct)) up.contentType = ct;
            }
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u);

        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
            => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null) { m_AllowFolder = true };

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
            => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null) { m_AllowFolder = true };

        public static string EscapeURL(string s) => HttpBackend.Escape(s);
        public static string UnEscapeURL(string s) => HttpBackend.UnEscape(s);

        // ---- headers ----------------------------------------------------------------------------------

        public void SetRequestHeader(string name, string value)
        {
            // Unity throws InvalidOperationException when a header is set after the request has
            // been sent. Here the call is accepted, but SendWebRequest has already copied the
            // headers, so the new value is never sent.
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            m_Headers[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            string v;
            return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out v) ? v : null;
        }

        // ---- sending ----------------------------------------------------------------------------------

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) return m_Operation;
            var headers = new Dictionary<string, string>(m_Headers, StringComparer.OrdinalIgnoreCase);
            var body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null && !headers.ContainsKey("Content-Type") && !string.IsNullOrEmpty(uploadHandler.contentType))
                headers["Content-Type"] = uploadHandler.contentType;
            m_Abort = new CancellationTokenSource();
            m_Task = HttpBackend.Start(url, method, body, headers, timeout, m_AllowFolder, m_Abort.Token);
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Operation.StandInDriveBy(() =>
            {
                if (!m_Task.IsCompleted || StandIn.Requests.Held(url)) return false;
                Complete(m_Task.Result);
                return true;
            });
            return m_Operation;
        }

        void Complete(HttpResult r)
        {
            if (isDone) return;
            responseCode = r.responseCode;
            m_ResponseHeaders = r.headers;
            isNetworkError = r.networkError;
            isHttpError = !r.networkError && r.responseCode >= 400;
            error = r.networkError ? r.error : isHttpError ? HttpBackend.StatusError(r.responseCode) : null;
            if (downloadHandler != null) downloadHandler.Receive(r);
            if (uploadHandler != null) uploadHandler.progress = 1f;
            isDone = true;
        }

        public void Abort()
        {
            if (m_Abort != null && !isDone) m_Abort.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);

        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
    }
}

namespace UnityEngine.Networking.StandIn
{
    // Stand-in-only, for tests: a slow disk or network. A request whose URL ends with a held name stays in progress
    // after its answer has come, until the hold's condition holds (asked once a frame). A host reset lets every hold go.
    public static class Requests
    {
        static readonly Dictionary<string, Func<bool>> s_Holds = new Dictionary<string, Func<bool>>();

        static Requests()
        {
            UnityEngine.StandIn.Host.Resetting += () => s_Holds.Clear();
        }

        public static void Hold(string urlEnd, Func<bool> until)
        {
            s_Holds[urlEnd] = until;
        }

        internal static bool Held(string url)
        {
            foreach (KeyValuePair<string, Func<bool>> hold in s_Holds)
                if (url != null && url.EndsWith(hold.Key, StringComparison.Ordinal) && !hold.Value()) return true;
            return false;
        }
    }
}
