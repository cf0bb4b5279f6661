/*
 * Stand-in for the Unity engine's web requests (UnityEngine.Networking): GET over http(s) through
 * HttpClient, file:// read from disk. UNITY_URL_MAP ("from=to" pairs split by commas) sends a
 * request whose URL starts with "from" to "to" instead.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly string url;

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        private UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        /// <summary>Unity frees the request's native memory here; this stand-in holds none.</summary>
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task task = Fetch(MapUrl(url));
            return new UnityWebRequestAsyncOperation { done = () => task.IsCompleted };
        }

        private static string MapUrl(string address)
        {
            foreach (string pair in (Environment.GetEnvironmentVariable("UNITY_URL_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fromTo = pair.Split('=', 2);
                if (fromTo.Length == 2 && address.StartsWith(fromTo[0])) return fromTo[1] + address.Substring(fromTo[0].Length);
            }
            return address;
        }

        private async Task Fetch(string address)
        {
            try
            {
                if (address.StartsWith("file://"))
                {
                    downloadHandler.data = File.ReadAllBytes(new Uri(address).LocalPath);
                    return;
                }
                using (HttpResponseMessage response = await Client.GetAsync(address))
                {
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    // Any status outside the 2xx range counts as an HTTP error in this stub, while
                    // Unity flags only response codes of 400 and above.
                    isHttpError = !response.IsSuccessStatusCode;
                    if (isHttpError) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }
}
