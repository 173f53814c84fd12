// Stand-in for Unity's web requests (UnityWebRequest, its handlers, UnityWebRequestTexture, WWW,
// WWWForm), all over real HTTP. A redirect setting sends an origin (the game server's) to another
// base address, so no run calls the hosts the code names; with the network switched off by the
// host, requests fail as Unity's do without a connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    static class Http
    {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static readonly List<(string from, string to)> redirects = new List<(string, string)>();

        internal static string Route(string url)
        {
            foreach (var (from, to) in redirects)
                if (url.StartsWith(from, StringComparison.OrdinalIgnoreCase)) return to.TrimEnd('/') + url.Substring(from.Length);
            return url;
        }

        /// <summary>Sends on a worker; the frame loop waits for it, then runs done on the main thread.</summary>
        internal static void Send(HttpRequestMessage message, Action<HttpResponseMessage, byte[], Exception> done)
        {
            HttpResponseMessage response = null;
            byte[] body = null;
            Exception failure = null;
            Task task;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                failure = new HttpRequestException("Cannot resolve destination host");
                task = Task.CompletedTask;
            }
            else
            {
                task = Task.Run(async () =>
                {
                    try
                    {
                        response = await client.SendAsync(message);
                        body = await response.Content.ReadAsByteArrayAsync();
                    }
                    catch (Exception e) { failure = e; }
                });
            }
            Engine.inFlight.Add((task, () => done(response, body, failure)));
        }

        internal static string ErrorOf(HttpResponseMessage r) => $"HTTP/1.1 {(int)r.StatusCode} {r.ReasonPhrase}";
        internal static string ConnectionError(Exception e) =>
            e is HttpRequestException h && h.Message == "Cannot resolve destination host" ? h.Message : "Cannot connect to destination host";
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public string url;
        public string method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        internal readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// A request can be sent more than once here, while Unity's SendWebRequest throws when the
        /// request has already been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var message = new HttpRequestMessage(new HttpMethod(method), Http.Route(url));
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (headers.TryGetValue("Content-Type", out string type)) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(type);
            }
            foreach (var h in headers.Where(h => h.Key != "Content-Type")) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Http.Send(message, (response, body, failure) =>
            {
                if (failure != null) { result = Result.ConnectionError; error = Http.ConnectionError(failure); }
                else
                {
                    downloadHandler?.Receive(body);
                    if (!response.IsSuccessStatusCode) { result = Result.ProtocolError; error = Http.ErrorOf(response); }
                    else if (downloadHandler != null && !downloadHandler.Accepts) { result = Result.DataProcessingError; error = "Failed to decode the downloaded data"; }
                    else result = Result.Success;
                }
                op.isDone = true;
                op.progress = 1f;
            });
            return op;
        }

        /// <summary>
        /// Dispose does nothing here, while Unity's releases the request's native resources and can
        /// dispose its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UploadHandler { internal byte[] data; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        internal virtual bool Accepts => true;
        internal void Receive(byte[] body) => data = body;
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        internal override bool Accepts => Decode(data) != null;

        internal static Texture2D Decode(byte[] d)
        {
            if (d == null || d.Length < 24) return null;
            if (d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
                return new Texture2D(BigEndian(d, 16), BigEndian(d, 20)) { data = d };
            // A JPEG gives a 0 by 0 texture whose bytes are kept but not decoded, where Unity
            // decodes it to its real size.
            if (d[0] == 0xFF && d[1] == 0xD8) return new Texture2D(0, 0) { data = d };
            return null;
        }
        static int BigEndian(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];

        public static Texture2D GetContent(UnityWebRequest www) => Decode(www.downloadHandler?.data);
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly MultipartFormDataContent content = new MultipartFormDataContent();
        /// <summary>
        /// WWWForm here has only this method, and mimeType is required. Unity's also takes text
        /// fields through AddField and lets fileName and mimeType be left out.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            var part = new ByteArrayContent(contents);
            part.Headers.ContentType = MediaTypeHeaderValue.Parse(mimeType);
            content.Add(part, fieldName, fileName);
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        bool isDone;
        byte[] bytes;
        public string error { get; private set; }
        public string text => bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture => DownloadHandlerTexture.Decode(bytes);
        public override bool keepWaiting => !isDone;

        public WWW(string url) : this(new HttpRequestMessage(HttpMethod.Get, Http.Route(url))) { }
        public WWW(string url, WWWForm form) : this(new HttpRequestMessage(HttpMethod.Post, Http.Route(url)) { Content = form.content }) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(Raw(url, postData, headers)) { }

        static HttpRequestMessage Raw(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var m = new HttpRequestMessage(HttpMethod.Post, Http.Route(url)) { Content = new ByteArrayContent(postData) };
            foreach (var h in headers)
                if (h.Key == "Content-Type") m.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                else m.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return m;
        }

        WWW(HttpRequestMessage message)
        {
            Http.Send(message, (response, body, failure) =>
            {
                if (failure != null) error = Http.ConnectionError(failure);
                else
                {
                    bytes = body;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                isDone = true;
            });
        }

        /// <summary>
        /// Dispose does nothing here, unlike Unity's WWW, which stops the transfer and frees its
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}
