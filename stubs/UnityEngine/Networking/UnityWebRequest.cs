// Stand-in for UnityEngine.Networking.UnityWebRequest: it reaches no network, so every request
// completes at once with a connection error.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, ConnectionError = 2 }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
            => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Debug.Log($"UnityWebRequest: {method} {url}: no network");
            result = Result.ConnectionError;
            error = "Cannot resolve destination host";
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose also releases the request and, by default,
        /// disposes its download handler.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler : IDisposable
    {
        /// <summary>
        /// This is always the empty string here, whatever the request did, while Unity's gives the
        /// received bytes decoded as text.
        /// </summary>
        public string text => "";
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
