// Engine stand-in: Unity's WWW (real HTTP on a worker thread, or a file:// read) and WWWForm
// (application/x-www-form-urlencoded fields, encoded like Unity's WWWTranscoder).
// WWW is an IEnumerator whose MoveNext() is true until the request is done, so a coroutine can yield it.
// error is null on a 2xx answer, "<code> <reason>" (e.g. "404 Not Found") on another status (text and
// bytes still hold the body), or the failure's message ("Cannot connect to destination host", ...).
// Setting (environment variable, read per request):
//   UNITY_WWW_REDIRECT  a base URL such as http://127.0.0.1:8931: every http(s) request goes there instead,
//                       keeping its path and query (https://api.x.example/api/u/sua?a=1 ->
//                       http://127.0.0.1:8931/api/u/sua?a=1). The url property keeps the original.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        private readonly string m_Url;
        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private long m_Received;
        private long m_Total = -1;
        private volatile HttpWebRequest m_Request;
        private volatile bool m_Disposed;
        private Texture2D m_Texture;
        private static int s_InFlight;   // requests started and not yet done (EngineLoop.SettleRequests)
        internal static int InFlight { get { return Volatile.Read(ref s_InFlight); } }

        static WWW()
        {
            // This is not done by Unity. It changes ServicePointManager for every HttpWebRequest
            // in the process, not only for WWW: at least 16 connections per host, and no Expect:
            // 100-continue header.
            if (ServicePointManager.DefaultConnectionLimit < 16) ServicePointManager.DefaultConnectionLimit = 16;
            ServicePointManager.Expect100Continue = false;
        }

        /// <summary>A GET request.</summary>
        public WWW(string url)
        {
            m_Url = url;
            Start(null, null);
        }

        /// <summary>A POST request with the form's fields, urlencoded.</summary>
        public WWW(string url, WWWForm form)
        {
            if (form == null) throw new ArgumentNullException("form");
            m_Url = url;
            Start(form.data, WWWForm.ContentType);
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            // The hash is ignored and nothing is cached, so every call downloads again, unlike
            // Unity, which reuses a cached bundle with the same hash.
            return new WWW(url);
        }

        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            return UrlEncode(s);
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }

        public float progress
        {
            get
            {
                if (m_Done) return 1f;
                long total = Interlocked.Read(ref m_Total), got = Interlocked.Read(ref m_Received);
                return total > 0 ? Math.Min(0.99f, (float)got / total) : 0f;
            }
        }

        /// <summary>
        /// Before the request is done this gives an empty array, while Unity throws because the
        /// download is not ready.
        /// </summary>
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

        /// <summary>The body as UTF-8 text (without a byte order mark); "" until done.</summary>
        public string text
        {
            get
            {
                // Before the request is done this gives "", while Unity throws because the
                // download is not ready.
                if (!m_Done) return "";
                byte[] b = m_Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public string error { get { return m_Done ? m_Error : null; } }

        /// <summary>A blank texture: images are not decoded by this stand-in.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) m_Texture = (Texture2D)Activator.CreateInstance(typeof(Texture2D), true);
                return m_Texture;
            }
        }

        public void Dispose()
        {
            m_Disposed = true;
            var req = m_Request;
            if (req != null && !m_Done)
            {
                try { req.Abort(); } catch (Exception) { }
            }
        }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !m_Done; }
        void IEnumerator.Reset() { }

        // ---------------------------------------------------------------- worker

        private void Start(byte[] postData, string contentType)
        {
            Interlocked.Increment(ref s_InFlight);
            var thread = new Thread(() => Run(postData, contentType));
            thread.IsBackground = true;
            thread.Name = "WWW";
            thread.Start();
        }

        private void Finish(byte[] data, string err)
        {
            m_Bytes = data ?? new byte[0];
            m_Error = err;
            m_Done = true;
            Interlocked.Decrement(ref s_InFlight);
        }

        private void Run(byte[] postData, string contentType)
        {
            try
            {
                string target = Redirect(m_Url);
                Uri uri;
                if (string.IsNullOrEmpty(target) || !Uri.TryCreate(target, UriKind.Absolute, out uri))
                {
                    Finish(null, "Malformed URL");
                    return;
                }
                if (uri.IsFile)
                {
                    Finish(File.ReadAllBytes(uri.LocalPath), null);
                    return;
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                {
                    Finish(null, "Unsupported Protocol");
                    return;
                }
                var req = (HttpWebRequest)WebRequest.Create(uri);
                if (uri.IsLoopback) req.Proxy = null;
                req.Method = postData != null ? "POST" : "GET";
                req.AllowAutoRedirect = true;
                m_Request = req;
                if (m_Disposed) { Finish(null, "Request aborted"); return; }
                if (postData != null)
                {
                    req.ContentType = contentType;
                    req.ContentLength = postData.Length;
                    using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException we) when (we.Response is HttpWebResponse) { resp = (HttpWebResponse)we.Response; }
                using (resp)
                {
                    int code = (int)resp.StatusCode;
                    string err = null;
                    if (code < 200 || code >= 300)
                        err = code + " " + (string.IsNullOrEmpty(resp.StatusDescription) ? resp.StatusCode.ToString() : resp.StatusDescription);
                    Interlocked.Exchange(ref m_Total, resp.ContentLength);
                    var ms = new MemoryStream();
                    using (Stream s = resp.GetResponseStream())
                    {
                        var buf = new byte[16384];
                        int n;
                        while ((n = s.Read(buf, 0, buf.Length)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            Interlocked.Add(ref m_Received, n);
                        }
                    }
                    Finish(ms.ToArray(), err);
                }
            }
            catch (WebException we)
            {
                Finish(null, Describe(we));
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private static string Describe(WebException we)
        {
            switch (we.Status)
            {
                case WebExceptionStatus.ConnectFailure: return "Cannot connect to destination host";
                case WebExceptionStatus.NameResolutionFailure: return "Cannot resolve destination host";
                case WebExceptionStatus.Timeout: return "Request timeout";
                case WebExceptionStatus.RequestCanceled: return "Request aborted";
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure: return "Unable to complete SSL connection";
                default: return we.Message;
            }
        }

        /// <summary>The URL actually called: the UNITY_WWW_REDIRECT base plus the path and query, for http(s).</summary>
        internal static string Redirect(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (string.IsNullOrEmpty(baseUrl) || url == null) return url;
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            if (scheme < 0) return url;
            string s = url.Substring(0, scheme).ToLowerInvariant();
            if (s != "http" && s != "https") return url;
            int rest = url.IndexOfAny(new[] { '/', '?', '#' }, scheme + 3);
            string pathAndQuery = rest < 0 ? "/" : url.Substring(rest);
            int hash = pathAndQuery.IndexOf('#');
            if (hash >= 0) pathAndQuery = pathAndQuery.Substring(0, hash);
            if (!pathAndQuery.StartsWith("/", StringComparison.Ordinal)) pathAndQuery = "/" + pathAndQuery;
            return baseUrl.TrimEnd('/') + pathAndQuery;
        }

        private const string UrlForbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        /// <summary>Unity's WWWTranscoder.URLEncode: UTF-8, space as '+', others as %xx (lowercase hex).</summary>
        internal static string UrlEncode(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == 32) sb.Append('+');
                else if (b < 32 || b > 126 || UrlForbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }

    public class WWWForm
    {
        internal const string ContentType = "application/x-www-form-urlencoded";

        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName ?? "", value ?? ""));
        }

        /// <summary>The fields as name=value pairs joined by '&', each part urlencoded (UTF-8).</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                for (int i = 0; i < m_Fields.Count; i++)
                {
                    if (i > 0) sb.Append('&');
                    sb.Append(WWW.UrlEncode(m_Fields[i].Key)).Append('=').Append(WWW.UrlEncode(m_Fields[i].Value));
                }
                return Encoding.ASCII.GetBytes(sb.ToString());
            }
        }
    }
}
