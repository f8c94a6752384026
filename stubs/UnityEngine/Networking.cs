// Stand-in of Unity's WWW and WWWForm over real HTTP (System.Net.Http, which honours http_proxy),
// reading file:// URLs and plain paths from disk. The transfer runs off the main thread; the
// coroutine that yields the WWW resumes when it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        byte[] data;
        string errorText;
        Texture2D tex;
        public string url { get; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Host.BeginWork();
            Task.Run(async () =>
            {
                try { await Fetch(postData, headers); }
                catch (Exception e) { errorText = Describe(e); }
                finally { done = true; Host.EndWork(); }
            });
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            if (url == null) { errorText = "URL is null"; return; }
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else errorText = "Couldn't open file " + path;
                return;
            }
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                string type = headers != null && headers.TryGetValue("Content-Type", out string t) ? t : "application/x-www-form-urlencoded";
                request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
            }
            if (headers != null)
                foreach (var h in headers.Where(h => h.Key != "Content-Type")) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using (HttpResponseMessage response = await Host.Http.SendAsync(request))
            {
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }

        static string Describe(Exception e)
        {
            if (e is HttpRequestException h && h.InnerException != null) return h.Message + " " + h.InnerException.Message;
            if (e is TaskCanceledException) return "Request timeout";
            return e.Message;
        }

        public override bool keepWaiting => !done;
        public bool isDone => done;
        public string error => done ? errorText : null;
        public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
        public int size => bytes.Length;
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>A texture sized from the downloaded image, named after the URL's file.</summary>
        public Texture2D texture
        {
            get
            {
                if (tex == null && done)
                {
                    tex = new Texture2D(2, 2);
                    LoadImageIntoTexture(tex);
                }
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
            texture.name = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url);
        }

        /// <summary>
        /// Dispose does nothing in this stub, so a running transfer goes on and still sets its
        /// result, unlike Unity, where disposing a WWW aborts an ongoing download.
        /// </summary>
        public void Dispose() { }
    }
}

namespace StandIn
{
    public static partial class Host
    {
        static HttpClient http;
        static IWebProxy proxy;

        /// <summary>The proxy for every request of the stand-ins; null takes the environment's
        /// (http_proxy). Tests point it at their in-process stub server.</summary>
        public static IWebProxy Proxy
        {
            get { return proxy; }
            set { proxy = value; http = null; }
        }

        /// <summary>The one HTTP client that WWW and the plug-in stand-ins share.</summary>
        public static HttpClient Http
        {
            get
            {
                if (http == null)
                {
                    var handler = new HttpClientHandler();
                    if (proxy != null) { handler.Proxy = proxy; handler.UseProxy = true; }
                    http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) };
                }
                return http;
            }
        }
    }
}
