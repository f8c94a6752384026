// The host's start: `dotnet run --project examples/Host -- <scene> [request]` builds the scene,
// then reads input commands from standard input (see StandIn.Host). Frames are paced to real
// time. Resources are read beside the program; other paths come from the environment
// (STANDIN_DATA_PATH, STANDIN_PERSISTENT_DATA_PATH, STANDIN_STREAMING_ASSETS_PATH).
using System;
using System.IO;
using StandIn;

namespace Examples
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "loading";
            Setup();
            if (args.Length > 1) com.unity3d.player.UnityPlayer.SetLaunchRequest(args[1]);
            if (!Host.HasScene(scene))
            {
                Console.Error.WriteLine("unknown scene " + scene + "; scenes: loading, endgame, endgame-gearvr, app, films, launcher, launcher-prehotfix");
                return 2;
            }
            Host.Paced = true;
            Host.LoadScene(scene);
            Host.Run(Console.In);
            return 0;
        }

        /// <summary>Registers every scene of both parts and points Resources at the program's folder.</summary>
        public static void Setup()
        {
            Host.Reset();
            Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            WeltaRexScenes.Register();
            LauncherScenes.Register();
            FilmScenes.Register();
            AppScenes.Register();
        }
    }
}
