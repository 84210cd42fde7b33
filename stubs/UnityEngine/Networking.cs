// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest.GetAssetBundle, DownloadHandlerAssetBundle) and the legacy WWW: bytes fetched with HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // One download on a background task; the engine waits for it at the next frame boundary, so it is done one frame later.
    internal sealed class Download
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> task;
        AssetBundle bundle;
        internal readonly string url;

        internal Download(string url)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url));
            Engine.pendingTasks.Add(task);
        }

        static async Task<byte[]> Fetch(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            using var resp = await client.GetAsync(uri);
            if (!resp.IsSuccessStatusCode) throw new HttpRequestException("HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
            return await resp.Content.ReadAsByteArrayAsync();
        }

        internal bool isDone => task.IsCompleted;
        internal string error => !task.IsCompleted ? null : task.IsFaulted ? (task.Exception.InnerException ?? task.Exception).Message : null;
        internal byte[] bytes => task.IsCompletedSuccessfully ? task.Result : null;
        internal AssetBundle Bundle() => bundle ??= bytes == null ? null : AssetBundle.FromBytes(Path.GetFileName(new Uri(url).AbsolutePath), bytes);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone => request.isDone;
        /// <summary>
        /// Progress is only 0 or 1 here, whereas Unity reports partial download progress while the
        /// request runs.
        /// </summary>
        public override float progress => request.isDone ? 1f : 0f;
    }

    public class UnityWebRequest : IDisposable
    {
        internal Download download;
        public string url { get; set; }

        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (download == null) download = new Download(url);
            return new UnityWebRequestAsyncOperation { request = this };
        }
        public AsyncOperation Send() => SendWebRequest();

        public bool isDone => download != null && download.isDone;
        public string error => download?.error;
        /// <summary>
        /// Dispose does nothing here, whereas in Unity it releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www) => www?.download?.Bundle();
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.Download download;
        public WWW(string url) { download = new Networking.Download(url); }
        public bool isDone => download.isDone;
        public string error => download.error;
        public AssetBundle assetBundle => download.Bundle();
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }
}
