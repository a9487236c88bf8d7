// Plain stand-in for Unity's UnityWebRequest and WWW (not Unity): they fetch for real over HTTP through
// .NET's HttpClient (and file:// for WWW) in the background, and a coroutine waits on them as in Unity.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    static class Fetch {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // The host's frame loop sleeps on its thread, often a pool thread; with the pool's minimum (one per core) the
        // requests' completions could wait about a second for a new pool thread, where Unity answers at once.
        static Fetch() {
            System.Threading.ThreadPool.GetMinThreads(out int workers, out int ports);
            System.Threading.ThreadPool.SetMinThreads(Math.Max(workers, 16), ports);
        }

        /// <summary>The body, and an error text when the request failed or did not answer 2xx; with the network
        /// unreachable only file:// answers, as on a device with no connection.</summary>
        internal static async Task<(byte[] bytes, string error)> Get(string url) {
            try {
                if (!url.StartsWith("file://") && Application.internetReachability == NetworkReachability.NotReachable)
                    return (new byte[0], "Cannot resolve destination host");
                if (url.StartsWith("file://")) {
                    string path = url.Substring("file://".Length);
                    while (path.StartsWith("//")) path = path.Substring(1);
                    return (await File.ReadAllBytesAsync(path), null);
                }
                using (HttpResponseMessage response = await client.GetAsync(url)) {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            } catch (Exception e) {
                return (new byte[0], e.Message);
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable {
        readonly Task<(byte[] bytes, string error)> request;
        public readonly string url;
        public WWW(string url) { this.url = url; request = Fetch.Get(url); }
        public bool isDone { get { return request.IsCompleted; } }
        public byte[] bytes { get { return isDone ? request.Result.bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public string error { get { return isDone ? request.Result.error : null; } }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking {
    public class DownloadHandler {
        internal byte[] bytes = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable {
        Task<(byte[] bytes, string error)> request;
        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest() {
            request = Fetch.Get(url).ContinueWith(t => { downloadHandler.bytes = t.Result.bytes; return t.Result; });
            return new UnityWebRequestAsyncOperation { done = () => isDone };
        }

        public bool isDone { get { return request != null && request.IsCompleted; } }
        public string error { get { return isDone ? request.Result.error : null; } }
        public void Dispose() { }
    }
}
