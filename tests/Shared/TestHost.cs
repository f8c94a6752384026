// Test helpers shared by both test projects: one stub server for the run, reached through the
// stand-in's proxy; each test starts from a fresh host with every scene registered, running frames
// unpaced. The app's files (PlayerPrefs...) go to a folder of this test run.
using System.IO;
using System.Linq;
using System.Net;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class TestHost
    {
        static StubServer.Server server;

        public static StubServer.Server Server
        {
            get
            {
                if (server == null)
                {
                    server = StubServer.Server.Start();
                    System.Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH", PersistentPath);
                    Host.Proxy = new WebProxy("http://127.0.0.1:" + server.Port);
                }
                return server;
            }
        }

        /// <summary>Where PlayerPrefs and the app's files go during tests.</summary>
        public static readonly string PersistentPath = Path.Combine(Path.GetTempPath(), "standin-tests", System.Diagnostics.Process.GetCurrentProcess().Id.ToString());

        /// <summary>A fresh host with the scene loaded and its first frame run; returns the server's
        /// hit count before it.</summary>
        public static int Start(string scene)
        {
            int hits = Server.Hits.Count;
            Examples.Program.Setup();
            Host.LoadScene(scene);
            Host.Frame();
            return hits;
        }

        /// <summary>Runs the action while the stub server answers 404 for one URL that it serves.</summary>
        public static void Unserved(string url, System.Action action)
        {
            var files = (System.Collections.Generic.Dictionary<string, string>)typeof(StubServer.Server)
                .GetField("files", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Server);
            string key = url.Substring("http://".Length), file = files[key];
            files.Remove(key);
            try { action(); }
            finally { files[key] = file; }
        }

        /// <summary>The hits to the server since a count taken before.</summary>
        public static string[] HitsSince(int count) => Server.Hits.Skip(count).ToArray();

        public static GameObject At(string path) => Host.At(path);
        public static string TextAt(string path) => Host.At(path).GetComponent<Text>().text;
        public static bool ActiveScene(string name) => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == name;
    }
}
