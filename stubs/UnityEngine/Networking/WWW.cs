// Stand-in for Unity's legacy UnityEngine.WWW: a GET (or, with data, a POST) through the same background HTTP as
// UnityWebRequest (loopback hosts and local files only). isDone turns true as soon as the background task has
// finished, frames or not (code may wait for it in a loop); yielding the WWW waits until then.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<HttpResult> m_Task;
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        HttpResult m_Result;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null, "GET") { }

        public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null, "POST") { }

        public WWW(string url, byte[] postData) : this(url, postData, null, "POST") { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, "POST") { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers, string method)
        {
            this.url = url;
            var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (headers != null) foreach (var kv in headers) h[kv.Key] = kv.Value;
            if (postData != null && !h.ContainsKey("Content-Type")) h["Content-Type"] = "application/x-www-form-urlencoded";
            m_Task = HttpBackend.Start(url, postData != null ? method : "GET", postData, h, 0, false, m_Abort.Token);
        }

        public string url { get; }

        public bool isDone => Result != null;

        public override bool keepWaiting => !isDone;


        HttpResult Result
        {
            get
            {
                if (m_Result == null && m_Task.IsCompleted) m_Result = m_Task.Result;
                return m_Result;
            }
        }

        // Null when the request went through; the network error, or the HTTP status for an error status.
        public string error
        {
            get
            {
                var r = Result;
                if (r == null) return null;
                if (r.networkError) return r.error;
                return r.responseCode >= 400 ? HttpBackend.StatusError(r.responseCode).Substring("HTTP/1.1 ".Length) : null;
            }
        }

        public byte[] bytes => Result != null ? Result.data : new byte[0];
        public string text => Result != null ? Encoding.UTF8.GetString(Result.data) : "";

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (Result != null) m_Texture.LoadImage(Result.data);
                }
                return m_Texture;
            }
        }

        public static string EscapeURL(string s) => HttpBackend.Escape(s);
        public static string UnEscapeURL(string s) => HttpBackend.UnEscape(s);

        public void Dispose()
        {
            if (!m_Task.IsCompleted) m_Abort.Cancel();
        }
    }
}
