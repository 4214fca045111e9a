// Stand-in for Unity's UnityEngine.Networking: real GET requests over http(s) and file:// URLs, answered before the yield.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using StbImageSharp;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; }

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler());

        /// <summary>
        /// The request runs to completion before this returns, so the operation is already finished
        /// when yielded, unlike Unity, where the request proceeds in the background.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                if (url.StartsWith("file://")) downloadHandler.Receive(File.ReadAllBytes(new Uri(url).LocalPath));
                else
                {
                    using HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url));
                    if ((int)response.StatusCode >= 400) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    else downloadHandler.Receive(response.Content.ReadAsByteArrayAsync().Result);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        /// <summary>
        /// Dispose frees nothing here, whereas Unity releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        byte[] data;
        public string text => Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] received) => data = received;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] received)
        {
            ImageResult image = ImageResult.FromMemory(received, ColorComponents.RedGreenBlueAlpha);
            texture = new Texture2D(image.Width, image.Height) { pixels = image.Data };
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, new DownloadHandlerTexture());
    }
}
