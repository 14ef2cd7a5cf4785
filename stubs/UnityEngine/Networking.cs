// Stand-in for UnityEngine (engine): UnityEngine.Networking (UnityWebRequest and handlers), WWWForm and legacy WWW; real HTTP through one shared HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT",
            kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false, ConnectTimeout = TimeSpan.FromSeconds(15),
        }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        UnityWebRequestAsyncOperation m_Op;
        CancellationTokenSource m_Cts;
        bool m_Done;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// This limit is stored but never applied in this stub. Redirects follow the HttpClient
        /// handler's own settings, whereas Unity stops after this many.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool isDone => m_Done;
        public bool isModifiable => m_Op == null;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Progress jumps from 0 to 1 when the reply is applied in this stub, whereas Unity reports
        /// partial fractions while data moves.
        /// </summary>
        public float downloadProgress => m_Done ? 1f : 0f;
        public float uploadProgress => m_Done ? 1f : 0f;
        public ulong downloadedBytes { get; private set; }
        /// <summary>
        /// This reports the whole payload length even before or without sending, whereas Unity
        /// counts the bytes actually sent.
        /// </summary>
        public ulong uploadedBytes => (ulong)(uploadHandler?.data?.Length ?? 0);

        public void SetRequestHeader(string name, string value)
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
            m_Headers[name] = value;
        }

        public string GetRequestHeader(string name) => m_Headers.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders == null ? null : new Dictionary<string, string>(m_ResponseHeaders);

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Op = new UnityWebRequestAsyncOperation(this);
            m_Cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            EngineHost.BeginIo();
            var token = m_Cts.Token;
            Task.Run(() => Run(token));
            return m_Op;
        }

        public void Abort()
        {
            if (m_Op != null && !m_Done) m_Cts?.Cancel();
        }

        sealed class Reply
        {
            public long code;
            public byte[] body;
            public string error;
            public Result result;
            public Dictionary<string, string> headers;
            public string reason;
        }

        internal string m_Reason;

        async Task Run(CancellationToken token)
        {
            var r = new Reply();
            try
            {
                using var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
                byte[] payload = uploadHandler?.data;
                if (payload != null)
                {
                    req.Content = new ByteArrayContent(payload);
                    string ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var h in m_Headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using var resp = await s_Client.SendAsync(req, token);
                r.body = await resp.Content.ReadAsByteArrayAsync(token);
                r.code = (long)resp.StatusCode;
                r.headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) r.headers[h.Key] = string.Join(", ", h.Value);
                r.reason = resp.ReasonPhrase ?? ((System.Net.HttpStatusCode)r.code).ToString();
                if (r.code >= 400)
                {
                    r.result = Result.ProtocolError;
                    r.error = $"HTTP/1.1 {r.code} {r.reason}";
                }
                else r.result = Result.Success;
            }
            catch (OperationCanceledException)
            {
                r.result = Result.ConnectionError;
                r.error = timeout > 0 && m_Cts.IsCancellationRequested ? "Request timeout" : "Request aborted";
            }
            catch (HttpRequestException e)
            {
                r.result = Result.ConnectionError;
                var se = e.InnerException as SocketException;
                r.error = se?.SocketErrorCode == SocketError.ConnectionRefused ? "Cannot connect to destination host"
                    : se?.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host"
                    : e.Message;
            }
            catch (Exception e)
            {
                r.result = Result.ConnectionError;
                r.error = e.Message;
            }
            // The reply is applied on the main thread, at the next EngineHost.Step.
            EngineHost.s_MainQueue.Enqueue(() => Apply(r));
            EngineHost.EndIo();
        }

        void Apply(Reply r)
        {
            responseCode = r.code;
            error = r.error;
            result = r.result;
            m_ResponseHeaders = r.headers;
            m_Reason = r.reason;
            if (r.body != null)
            {
                downloadedBytes = (ulong)r.body.Length;
                downloadHandler?.Receive(r.body, this);
            }
            if (result == Result.Success && downloadHandler != null && !downloadHandler.Complete(this))
            {
                result = Result.DataProcessingError;
                error = downloadHandler.error;
            }
            m_Done = true;
            m_Op.Complete();
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            m_Cts?.Dispose();
        }

        // ---- factories ----
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);

        // As in Unity, the string is URL-escaped and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData) =>
            Form(uri, Encoding.UTF8.GetBytes(string.IsNullOrEmpty(postData) ? "" : EscapeURL(postData)), "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            Form(uri, formData?.data ?? new byte[0], formData?.headers["Content-Type"] ?? "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            Form(uri, SerializeSimpleForm(formFields), "application/x-www-form-urlencoded");

        static UnityWebRequest Form(string uri, byte[] data, string contentType) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(data) { contentType = contentType });

        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields) =>
            Encoding.UTF8.GetBytes(string.Join("&", (formFields ?? new Dictionary<string, string>()).Select(p => EscapeURL(p.Key) + "=" + EscapeURL(p.Value ?? ""))));

        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace("+", " "));
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest r) { webRequest = r; }
        public UnityWebRequest webRequest { get; }
        public override float progress => webRequest.downloadProgress;
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] m_Data;
        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() => m_Data;
        protected virtual string GetText() => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
        internal void Receive(byte[] body, UnityWebRequest r) { m_Data = body; isDone = true; }
        internal virtual bool Complete(UnityWebRequest r) => true;
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored in this stub.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                // Unity decodes the image when the request completes. This stub decodes it lazily
                // on the first read, from whatever body arrived, including an error response.
                if (m_Texture == null && data != null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(data); }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly int m_Version = -1;
        /// <summary>
        /// The crc is ignored in this stub, so a checksum mismatch never fails the request as it
        /// does in Unity.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { m_Version = (int)version; }
        public AssetBundle assetBundle { get; private set; }

        internal override bool Complete(UnityWebRequest r)
        {
            assetBundle = AssetBundle.LoadFromMemory(data ?? new byte[0]);
            assetBundle.m_Name = System.IO.Path.GetFileNameWithoutExtension(new Uri(r.url).AbsolutePath);
            if (m_Version >= 0) Caching.MarkCached(r.url, m_Version);
            return true;
        }

        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported for asset bundles");
        protected override string GetText() => throw new NotSupportedException("String access is not supported for asset bundles");
        internal new byte[] data => base.GetData();
        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        /// <summary>
        /// Always 1 in this stub. Unity reports how much of the body has been sent.
        /// </summary>
        public float progress => 1f;
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null);
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        /// <summary>
        /// The encoding is ignored here, and values are always sent as UTF-8. Unity encodes the
        /// value with the given Encoding.
        /// </summary>
        public void AddField(string fieldName, string value, Encoding e) => AddField(fieldName, value);
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

        /// <summary>
        /// Only URL-encoded fields exist in this stub, with no binary fields or multipart body,
        /// while Unity's WWWForm switches to multipart when binary data is added.
        /// </summary>
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
            m_Fields.Select(p => UnityWebRequest.EscapeURL(p.Key) + "=" + UnityWebRequest.EscapeURL(p.Value))));
    }

    // Legacy WWW, on top of UnityWebRequest; a yield instruction that waits until done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        Texture2D m_Texture;
        AssetBundle m_Bundle;
        readonly int m_Version = -1;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(),
                postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null)
                foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            m_Request.SendWebRequest();
        }

        WWW(string url, int version) : this(url) { m_Version = version; }

        /// <summary>
        /// This stub always downloads and only marks the version cached afterwards, whereas Unity
        /// serves a cached bundle of that version without downloading.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, version);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url, version);
        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public static string UnEscapeURL(string s) => UnityWebRequest.UnEscapeURL(s);

        public string url { get; }
        public bool isDone => m_Request.isDone;
        public float progress => m_Request.downloadProgress;
        public float uploadProgress => m_Request.uploadProgress;
        public int bytesDownloaded => (int)m_Request.downloadedBytes;
        public override bool keepWaiting => !m_Request.isDone;
        public byte[] bytes => isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => isDone ? m_Request.downloadHandler.text : "";

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (m_Request.result == UnityWebRequest.Result.ProtocolError)
                    return $"{m_Request.responseCode} {m_Request.m_Reason}";
                return m_Request.error;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!isDone) return d;
                foreach (var h in m_Request.GetResponseHeaders() ?? new Dictionary<string, string>()) d[h.Key.ToUpperInvariant()] = h.Value;
                if (m_Request.responseCode > 0) d["STATUS"] = $"HTTP/1.1 {m_Request.responseCode} {m_Request.m_Reason}";
                return d;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); }
                return m_Texture;
            }
        }

        /// <summary>
        /// This returns the same readable texture, unlike Unity, which gives a non-readable one.
        /// </summary>
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && isDone && error == null)
                {
                    m_Bundle = AssetBundle.LoadFromMemory(bytes);
                    m_Bundle.m_Name = System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
                    if (m_Version >= 0) Caching.MarkCached(url, m_Version);
                }
                return m_Bundle;
            }
        }

        public void Dispose() => m_Request.Dispose();
    }
}
