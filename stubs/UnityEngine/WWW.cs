// Part of the stand-in for the engine (UnityEngine): WWW and WWWForm over HttpClient and file reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        long m_received, m_total = -1;
        AssetBundle m_bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                string u = url ?? "";
                // A jar: URL here is read as the plain path after the prefix, not from inside an
                // archive as Unity does on Android.
                if (u.StartsWith("jar:")) u = u.Substring(4);
                if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !u.Contains("://") && Path.IsPathRooted(u))
                {
                    string path = u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(u.Substring(7)) : u;
                    if (!File.Exists(path)) { m_error = "Couldn't open file " + path; return; }
                    byte[] data = await File.ReadAllBytesAsync(path, m_cancel.Token);
                    m_total = m_received = data.Length;
                    m_bytes = data;
                    return;
                }
                if (!u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    m_error = "<url> malformed"; return;
                }
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, u);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            if (req.Content != null) req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                        }
                        else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage resp = await s_http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
                {
                    m_total = resp.Content.Headers.ContentLength ?? -1;
                    var ms = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync(m_cancel.Token))
                    {
                        var buf = new byte[65536];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, m_cancel.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref m_received, n); }
                    }
                    m_bytes = ms.ToArray();
                    if ((int)resp.StatusCode >= 400) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { m_error = m_cancel.IsCancellationRequested ? "Aborted" : "Request timeout"; }
            catch (Exception e) { m_error = e.InnerException?.Message ?? e.Message; }
            finally { m_done = true; }
        }

        public override bool keepWaiting { get { return !m_done; } }
        public bool isDone { get { return m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public float progress
        {
            get
            {
                if (m_done) return 1f;
                long total = m_total, got = Interlocked.Read(ref m_received);
                return total > 0 ? Math.Min(0.99f, (float)got / total) : 0f;
            }
        }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_received); } }
        public byte[] bytes { get { if (!m_done) Debug.LogError("WWW is not ready downloading yet"); return m_done ? m_bytes : new byte[0]; } }
        public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF') : ""; } }
        public AssetBundle assetBundle { get { if (m_bundle == null && m_done && m_error == null) m_bundle = AssetBundle.LoadFromMemory(m_bytes); return m_bundle; } }
        public void Dispose() { if (!m_done) m_cancel.Cancel(); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        /// <summary>
        /// The version is ignored and nothing is cached in this stub: each call downloads again,
        /// unlike Unity, which serves a cached bundle of that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }; } }
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
