// Stand-in of the BestHTTP asset: HTTPRequest/HTTPResponse over the stand-ins' shared HttpClient
// (StandIn.Host.Http, which honours the proxy). Send runs the request off the main thread, marked
// as work in flight, and the callback runs on the main thread; on a network failure it gets a null
// response and the request keeps the Exception, as the library does. The project holds the
// library's own Credentials class (002_ProgressBar/src/BestHTTP), which needs AuthenticationTypes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StandIn;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        /// <summary>The body; form fields (AddField) are sent url-encoded when no body is set.</summary>
        public byte[] RawData { get; set; }
        public Exception Exception { get; private set; }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void SetHeader(string name, string value) { headers[name] = value; }

        public HTTPRequest Send()
        {
            Host.BeginWork();
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
                    if (RawData != null) message.Content = new ByteArrayContent(RawData);
                    else if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
                    foreach (var h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage r = await Host.Http.SendAsync(message))
                        response = new HTTPResponse((int)r.StatusCode, r.ReasonPhrase, await r.Content.ReadAsByteArrayAsync());
                }
                catch (Exception e) { Exception = e; }
                Host.Post(() => Callback?.Invoke(this, response));
                Host.EndWork();
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, string message, byte[] data) { StatusCode = statusCode; Message = message; Data = data; }

        public int StatusCode { get; }
        public string Message { get; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public byte[] Data { get; }

        public string DataAsText
        {
            get
            {
                int skip = Data.Length >= 3 && Data[0] == 0xEF && Data[1] == 0xBB && Data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(Data, skip, Data.Length - skip);
            }
        }
    }
}

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes { Unknown, Basic, Digest }
}

namespace BestHTTP.WebSocket
{
    /// <summary>Part 002 only imports this namespace (VedioProtocols.cs, VideoCtrlPanel.cs); nothing of it is used.</summary>
    public class WebSocket { }
}
