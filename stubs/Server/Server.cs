// Stand-in for every server the project's code names, reached through the proxy setting: the
// content API (data/catalogue.json), the movie-list and HttpCamera APIs of the older versions
// (data/movies.json), the partner streams, the ad tracker, and files: the images and media that the
// catalogues name (data/img, data/media) and anything under data/www/<host>/<path>; a folder there
// answers as an asset bundle of the stand-in's form: a zip of its files (stored, fixed time, names
// in order), the same bytes each time, so an update list can name its MD5.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace StubServer
{
    public class Server
    {
        static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");
        static readonly string[] ContentHosts = { "api.videoservice.example", "dev.api.videoservice.example", "beta.api.videoservice.example" };
        static readonly string[] MovieHosts = { "www.videoservice.example", "www.moviehub.example", "api.movies.example", "www.videoapp.example", "www.dorteren.com" };
        const string ContentRoot = "/vrworldapi/api/v1/content/", MovieRoot = "/api/gameapi/", CameraRoot = "/api/API/V1/Category/";
        static readonly JsonSerializerOptions Utf8 = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly HttpListener listener = new HttpListener();
        readonly List<string> hits = new List<string>();
        readonly JsonNode catalogue = Load("catalogue.json"), movies = Load("movies.json");
        /// <summary>URL (without "http://") named by a catalogue -> file under data/.</summary>
        readonly Dictionary<string, string> files = new Dictionary<string, string>();

        public int Port { get; private set; }
        public IReadOnlyList<string> Hits { get { lock (hits) return hits.ToArray(); } }

        Server()
        {
            foreach (var menu in catalogue["menus"].AsObject())
                foreach (var c in menu.Value.AsArray()) AddFile(c["icon"], "img/blank.png");
            foreach (var r in catalogue["resources"].AsObject().Select(p => p.Value))
            {
                AddFile(r["pic"], "img/blank.png");
                AddFile(r["url"] ?? Stream(r["uppl"]), "media/" + r["file"]);
            }
            foreach (var f in movies["films"].AsArray())
            {
                AddFile(f["icon"], "img/blank.png");
                AddFile(f["downurl"], "media/" + f["file"]);
                if (f["vod"] != null) AddFile(Stream(f["vod"]), "media/" + f["file"]);
            }
        }

        public static Server Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new Server { Port = port };
            server.listener.Prefixes.Add("http://*:" + port + "/");
            server.listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public void Stop() { listener.Close(); }

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(c));
            }
        }

        void Handle(HttpListenerContext c)
        {
            var rq = c.Request;
            var rs = c.Response;
            try
            {
                string host = rq.UserHostName.Split(':')[0].ToLowerInvariant(), path = rq.Url.AbsolutePath, query = rq.Url.Query;
                string form = rq.HttpMethod == "POST" ? new StreamReader(rq.InputStream).ReadToEnd() : null;
                string line = rq.HttpMethod + " " + host + path + query + (form != null ? " " + form : "");
                lock (hits) hits.Add(line);
                Console.WriteLine(line);

                NameValueCollection a = HttpUtility.ParseQueryString(form ?? query);
                JsonNode answer = null;
                string file = null;
                if (host == "track.adserver.example") { }
                else if (ContentHosts.Contains(host) && path.StartsWith(ContentRoot)) answer = Content(path.Substring(ContentRoot.Length), a);
                else if (MovieHosts.Contains(host) && path.StartsWith(MovieRoot)) answer = Movie(path.Substring(MovieRoot.Length), a);
                else if (host == "future.videoservice.example" && path.StartsWith(CameraRoot)) answer = Camera(path.Substring(CameraRoot.Length), a);
                else if (rq.HttpMethod == "GET") file = FindFile(host, path, query);

                byte[] body = Array.Empty<byte>();
                if (answer != null)
                {
                    body = Encoding.UTF8.GetBytes(answer.ToJsonString(Utf8));
                    rs.ContentType = "application/json; charset=utf-8";
                }
                else if (file != null)
                {
                    body = Directory.Exists(file) ? Bundle(file) : File.ReadAllBytes(file);
                    rs.ContentType = TypeOf(file);
                }
                else if (host != "track.adserver.example") rs.StatusCode = 404;
                rs.ContentLength64 = body.Length;
                rs.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                rs.StatusCode = 500;
            }
            rs.Close();
        }

        // Content API: code 2000 ok, 4000 bad request, 4004 not found.
        JsonNode Content(string name, NameValueCollection a)
        {
            switch (name)
            {
                case "getcategorylist":
                    return Paged(a, a["menu_code"], catalogue["menus"], x => x.DeepClone());
                case "getrecommendlist":
                    return Paged(a, a["code"], catalogue["recommend"], x => new JsonObject
                        { ["ref_id"] = x.DeepClone(), ["title"] = Field(x, "title"), ["type"] = 2, ["pic"] = Field(x, "pic") });
                case "getcategoryresourcelist":
                    return Paged(a, Int(a["category_id"])?.ToString(), catalogue["categories"], x => new JsonObject
                        { ["id"] = x.DeepClone(), ["title"] = Field(x, "title"), ["pic"] = Field(x, "pic"), ["video_format"] = Field(x, "video_format") });
                case "getplayinfo":
                    int? id = Int(a["id"]);
                    if (id == null) return Code(4000, "bad request");
                    var r = catalogue["resources"][id.ToString()];
                    if (r == null) return Code(4004, "not found");
                    var o = Code(2000, "ok");
                    o["playinfo_type"] = r["uppl"] != null ? "uppl" : "dorteren";
                    o["video_format"] = r["video_format"].DeepClone();
                    if (r["uppl"] != null) o["uppl_data"] = new JsonArray(r["uppl"].DeepClone());
                    else o["dorteren_data"] = new JsonArray(new JsonObject { ["url"] = r["url"].DeepClone() });
                    return o;
            }
            return null;
        }

        JsonNode Field(JsonNode resourceId, string name) { return catalogue["resources"][resourceId.ToString()][name].DeepClone(); }

        JsonNode Paged(NameValueCollection a, string key, JsonNode table, Func<JsonNode, JsonNode> item)
        {
            int? per = Int(a["per_page"]), page = Int(a["page"]);
            if (key == null || per == null || page == null || per < 1 || page < 1) return Code(4000, "bad request");
            if (!(table[key] is JsonArray list)) return Code(4004, "not found");
            long from = (long)(page - 1) * per.Value;
            var set = from < list.Count ? list.Skip((int)from).Take(per.Value).Select(item).ToArray() : new JsonNode[0];
            var o = Code(2000, "ok");
            o["data"] = new JsonObject { ["total"] = list.Count, ["per_page"] = per, ["current_page"] = page, ["result_set"] = new JsonArray(set) };
            return o;
        }

        // movieonline (num, page = offset of the first film, classify: 0 or none = all) and
        // movieonlinecontent (id): errno 0 ok, 10001 bad request, 20001 no film there.
        JsonNode Movie(string name, NameValueCollection a)
        {
            var films = movies["films"].AsArray();
            switch (name)
            {
                case "movieonline":
                    int? num = Int(a["num"]), from = Int(a["page"]);
                    if (num == null || from == null || num < 1 || from < 0) return Errno(10001, "bad request");
                    string classify = a["classify"] ?? "0";
                    var page = films.Where(f => classify == "0" || f["classify"].ToString() == classify).Skip(from.Value).Take(num.Value)
                        .Select(f => new JsonObject(f.AsObject().Where(p => p.Key != "file" && p.Key != "text" && p.Key != "vod")
                            .Select(p => KeyValuePair.Create(p.Key, p.Value.DeepClone())))).ToArray();
                    if (page.Length == 0) return Errno(20001, "no more films");
                    var o = Errno(0, "ok");
                    o["data"] = new JsonArray(page);
                    return o;
                case "movieonlinecontent":
                    int? id = Int(a["id"]);
                    if (id == null) return Errno(10001, "bad request");
                    var film = FindFilm(id.Value);
                    if (film == null) return Errno(20001, "no such film");
                    var c = Errno(0, "ok");
                    c["data"] = new JsonObject
                    {
                        ["id"] = film["id"].DeepClone(), ["title"] = film["title"].DeepClone(), ["doublescreen"] = film["doublescreen"].DeepClone(),
                        ["cont"] = new JsonObject { ["text"] = film["text"].DeepClone(), ["icon"] = film["icon"].DeepClone(), ["downurl"] = film["downurl"].DeepClone() }
                    };
                    return c;
            }
            return null;
        }

        // HttpCamera's API/V1/Category: code 0 ok, 4000 bad request, 4004 not found; pageStart is
        // the offset of the first programme.
        JsonNode Camera(string name, NameValueCollection a)
        {
            var cats = movies["categories"].AsArray();
            var o = Code(0, "ok");
            switch (name)
            {
                case "List":
                    o["result"] = new JsonArray(cats.Select(x => new JsonObject { ["code"] = x["code"].DeepClone(), ["name"] = x["name"].DeepClone() }).ToArray());
                    return o;
                case "ProgramList":
                    int? from = Int(a["pageStart"]), size = Int(a["pageSize"]);
                    if (a["categoryCode"] == null || from == null || size == null || from < 0 || size < 1) return Code(4000, "bad request");
                    var cat = cats.FirstOrDefault(x => x["code"].ToString() == a["categoryCode"]);
                    if (cat == null) return Code(4004, "not found");
                    var ids = cat["films"].AsArray();
                    var list = ids.Skip(from.Value).Take(size.Value).Select(x => FindFilm(int.Parse(x.ToString()))).Select(f => new JsonObject
                    {
                        ["name"] = f["title"].DeepClone(), ["format"] = int.Parse(f["format_classify"].ToString()), ["logo"] = f["icon"].DeepClone(),
                        ["categoryCode"] = cat["code"].DeepClone(), ["type"] = 0, ["programId"] = int.Parse(f["id"].ToString())
                    }).ToArray();
                    o["result"] = new JsonObject { ["count"] = ids.Count, ["pageSize"] = size, ["pageStart"] = from, ["list"] = new JsonArray(list) };
                    return o;
                case "PlayInfo":
                    int? id = Int(a["programId"]);
                    if (id == null) return Code(4000, "bad request");
                    var vod = FindFilm(id.Value)?["vod"];
                    if (vod == null) return Code(4004, "not found");
                    o["result"] = vod.DeepClone();
                    return o;
            }
            return null;
        }

        JsonNode FindFilm(int id) { return movies["films"].AsArray().FirstOrDefault(f => f["id"].ToString() == id.ToString()); }

        string FindFile(string host, string path, string query)
        {
            if (files.TryGetValue(host + path + query, out string file) || files.TryGetValue(host + path, out file)) return Path.Combine(Data, file);
            string www = Path.Combine(Data, "www", host) + Uri.UnescapeDataString(path);
            return File.Exists(www) || Directory.Exists(www) ? www : null;
        }

        static byte[] Bundle(string folder)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (string f in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry e = zip.CreateEntry(Path.GetFileName(f), CompressionLevel.NoCompression);
                    e.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream s = e.Open()) s.Write(File.ReadAllBytes(f));
                }
            return ms.ToArray();
        }

        void AddFile(JsonNode url, string file) { files[url.ToString().Substring(7)] = file; }

        /// <summary>The partner SDK's play URL.</summary>
        static JsonNode Stream(JsonNode p) { return "http://stream.uppl.example/vod/" + p["mid"] + "/" + p["sid"] + "/" + p["fid"] + ".mp4?mtype=" + p["mtype"]; }

        static string TypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".mp4": return "video/mp4";
                case ".json": return "application/json";
                case ".txt": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        static int? Int(string s) { return int.TryParse(s, out int v) ? v : (int?)null; }
        static JsonObject Code(int code, string msg) { return new JsonObject { ["code"] = code, ["msg"] = msg }; }
        static JsonObject Errno(int errno, string msg) { return new JsonObject { ["errno"] = errno, ["errmsg"] = msg }; }
        static JsonNode Load(string name) { return JsonNode.Parse(File.ReadAllText(Path.Combine(Data, name))); }
    }
}
