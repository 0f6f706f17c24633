// Stand-in plumbing for UnityWebRequest and WWW (not a Unity type): runs one request on a background task with
// HttpClient, or reads a local file (file:// URLs and plain paths). Only loopback hosts (127.0.0.1, localhost,
// ::1) are contacted; a host that an SDK's stand-in serves itself (StandInHosts) answers with that stand-in's page;
// any other host fails at once as a network error, as if unreachable. A refused connection is a network error
// (response code 0); a timeout (seconds, 0 = none) or an abort ends the request with an error.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpResult
    {
        public long responseCode;
        public byte[] data = new byte[0];
        public string error;           // null when the request went through (an HTTP error status included)
        public bool networkError;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string localPath;       // set for a local file or folder request
    }

    internal static class HttpBackend
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        // True when the URL names a local file or folder rather than a web resource.
        internal static bool IsLocal(string url, out string path)
        {
            path = null;
            if (string.IsNullOrEmpty(url)) return false;
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase)) url = url.Substring(4);
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                Uri u;
                path = Uri.TryCreate(url, UriKind.Absolute, out u) ? u.LocalPath : url.Substring(7);
                return true;
            }
            if (url.Contains("://")) return false;
            path = url;
            return true;
        }

        // Outside hosts that an SDK's stand-in serves itself (host name -> its page, answered 200), as the Facebook
        // stand-in does for its web host.
        internal static readonly ConcurrentDictionary<string, string> StandInHosts =
            new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static Task<HttpResult> Start(string url, string method, byte[] body, IDictionary<string, string> headers,
            int timeoutSeconds, bool folderAllowed, CancellationToken abort)
        {
            return Task.Run(() => Run(url, method, body, headers, timeoutSeconds, folderAllowed, abort));
        }

        static async Task<HttpResult> Run(string url, string method, byte[] body, IDictionary<string, string> headers,
            int timeoutSeconds, bool folderAllowed, CancellationToken abort)
        {
            var r = new HttpResult();
            string path;
            if (IsLocal(url, out path))
            {
                r.localPath = path;
                try
                {
                    if (File.Exists(path))
                    {
                        r.data = File.ReadAllBytes(path);
                        r.responseCode = 200;
                    }
                    else if (folderAllowed && Directory.Exists(path))
                        r.responseCode = 200;
                    else
                        Fail(r, "Cannot connect to destination host");
                }
                catch (Exception e)
                {
                    Fail(r, e.Message);
                }
                return r;
            }

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                Fail(r, "Unknown Error");
                return r;
            }
            if (!uri.IsLoopback)
            {
                string page;
                if (StandInHosts.TryGetValue(uri.Host, out page))
                {
                    r.responseCode = 200;
                    r.data = System.Text.Encoding.UTF8.GetBytes(page);
                }
                else
                    Fail(r, "Cannot resolve destination host");
                return r;
            }

            using (var timeout = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, abort))
            using (var req = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "GET" : method), uri))
            {
                string contentType = null;
                if (headers != null)
                    foreach (var kv in headers)
                    {
                        if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = kv.Value; continue; }
                        req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                if (body != null)
                {
                    var content = new ByteArrayContent(body);
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        content.Headers.Remove("Content-Type");
                        content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    req.Content = content;
                }
                try
                {
                    using (var resp = await s_Client.SendAsync(req, linked.Token).ConfigureAwait(false))
                    {
                        r.responseCode = (long)resp.StatusCode;
                        foreach (var h in resp.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                        r.data = await resp.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    Fail(r, abort.IsCancellationRequested ? "Request aborted" : "Request timeout");
                }
                catch (HttpRequestException e)
                {
                    Fail(r, e.InnerException is System.Net.Sockets.SocketException ? "Cannot connect to destination host" : e.Message);
                }
                catch (Exception e)
                {
                    Fail(r, e.Message);
                }
            }
            return r;
        }

        static void Fail(HttpResult r, string error)
        {
            r.networkError = true;
            r.error = error;
            r.responseCode = 0;
            r.data = new byte[0];
        }

        // Unity's text of an HTTP error status, e.g. "HTTP/1.1 404 Not Found".
        internal static string StatusError(long code)
        {
            var phrase = Enum.IsDefined(typeof(HttpStatusCode), (int)code) ? SplitWords(((HttpStatusCode)(int)code).ToString()) : "Unknown Error";
            return "HTTP/1.1 " + code + " " + phrase;
        }

        static string SplitWords(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < s.Length; i++)
            {
                if (i > 0 && char.IsUpper(s[i]) && !char.IsUpper(s[i - 1])) sb.Append(' ');
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        internal static string Escape(string s) => s == null ? null : WebUtility.UrlEncode(s);
        internal static string UnEscape(string s) => s == null ? null : WebUtility.UrlDecode(s);
    }
}
