// Stand-in of the BestHTTP asset: HTTPRequest/HTTPResponse over the stand-ins' shared HttpClient
// (StandIn.Host.Http, which honours the proxy). Send runs the request off the main thread, marked
// as work in flight, and the callback runs on the main thread; on a network failure it gets a null
// response, as the library does. The project holds the library's own Credentials class
// (002_ProgressBar/src/BestHTTP), which needs AuthenticationTypes.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StandIn;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }

        public HTTPRequest Send()
        {
            Host.BeginWork();
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
                    using (HttpResponseMessage r = await Host.Http.SendAsync(message))
                        response = new HTTPResponse(await r.Content.ReadAsByteArrayAsync());
                }
                catch (Exception) { }
                Host.Post(() => Callback?.Invoke(this, response));
                Host.EndWork();
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(byte[] data) { Data = data; }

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
