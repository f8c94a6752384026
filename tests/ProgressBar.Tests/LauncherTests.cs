/*
 * Drives the launcher scenes through the test host: hotfix download and install, the startup fade
 * into MainHall, desktops, the movie catalogue, the video control panel, app displays with the
 * input method, recent lists, and the back key with the camera rig. Boot starts the launcher and
 * waits for MainHall, and ClearInstall removes the installed bundle folder so a test begins as a
 * first install. Update traffic is checked through UpdateHits, which filters HitsSince from the
 * hit count Start returns. Tests that change static settings such as LauncherScenes.UpdateServer
 * restore them in finally, so later tests see the default server.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AssetBundles;
using com.dorteren.vr;
using Examples;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestHost;

namespace ProgressBar.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Paths under the first desktop: Panel holds the video controls and Menu the movie
        /// catalogue.
        /// </summary>
        const string D0 = "Desktops/Desktop0/", Panel = D0 + "Movie/VideoCtrlPanel/Controls/", Menu = D0 + "VideoMenu/";
        /// <summary>
        /// Folder where the launcher installs its bundles; tests list it and delete it.
        /// </summary>
        static readonly string Installed = Path.Combine(PersistentPath, "AssetBundles", "Android");

        static void Click(string path) => Host.Command("click " + path);
        static string[] UpdateHits(int since) => HitsSince(since).Where(h => h.Contains("update.videoservice.example")).ToArray();
        /// <summary>
        /// Reads the RawImage texture's name with no null check, so callers first wait until a
        /// texture is set.
        /// </summary>
        static string Poster(string path) => At(path).GetComponent<RawImage>().texture.name;

        static void ClearInstall()
        {
            // The discard evaluates the Server getter so it runs before the install folder is
            // removed.
            _ = Server;
            if (Directory.Exists(Installed)) Directory.Delete(Installed, true);
        }

        /// <summary>The launcher's start, up to the MainHall desktops.</summary>
        static int Boot()
        {
            int hits = Start("launcher");
            // Waits up to 20 for MainHall, then 0.2 s more for the desktops to settle before
            // callers look at them.
            Assert.True(Host.WaitUntil(() => ActiveScene("MainHall"), 20));
            Host.Wait(0.2f);
            return hits;
        }

        [Fact]
        public void L1_FirstInstallUnpacksDownloadsWhatChangedDeletesTheRestAndOpensStartup()
        {
            ClearInstall();
            int hits = Start("launcher");
            // Starts from an empty install folder, so every bundle must come from the package or
            // the update server.
            Text text = At("Loading/Progress").GetComponent<Text>();
            var progress = new List<int>();
            // Samples the Loading percentage on each poll while that object exists; "57%" is
            // parsed as 57.
            Assert.True(Host.WaitUntil(() => { if (At("Loading") != null) progress.Add(int.Parse(text.text.TrimEnd('%'))); return ActiveScene("MainHall"); }, 20));
            // Expected order: the update config, the manifest bundle, then only the changed
            // bundles; mainhall-scene and startup-scene are installed without being fetched.
            string[] update = { "GET update.videoservice.example/Android/UpdateConfig.txt", "GET update.videoservice.example/Android/Android",
                "GET update.videoservice.example/Android/tables", "GET update.videoservice.example/Android/cinema-scene", "GET update.videoservice.example/Android/aerospace-scene" };
            Assert.Equal(update, UpdateHits(hits));
            // Ordinal sorting keeps the expected order the same under any culture.
            Assert.Equal(new[] { "Android", "UpdateConfig.txt", "aerospace-scene", "cinema-scene", "mainhall-scene", "startup-scene", "tables" },
                Directory.GetFiles(Installed).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
            // The loading screen's progress only grows, to 100.
            Assert.Equal(progress.OrderBy(p => p), progress);
            // The last sample must be exactly 100.
            Assert.Equal(100, progress.Last());
            // The tables bundle is loaded and contains the Interactive text asset.
            Assert.NotNull(AssetBundleManager.GetLoadedAssetBundle("tables", out _).LoadAsset<TextAsset>("Interactive"));
            Assert.True(At("Desktops/Desktop0").activeSelf);

            // A second boot over the installed files fetches only UpdateConfig.txt, since nothing
            // has changed.
            hits = Boot();
            Assert.Equal(update.Take(1), UpdateHits(hits));
        }

        /// <summary>The update server as a folder holding one file, "Android" = "x": with no update list the
        /// installed files start the app; a listed file missing, a wrong MD5 or a path outside the
        /// folder stops the update (the bad file is never written).</summary>
        [Theory]
        [InlineData(null, "下载更新配置失败", true)]
        [InlineData("{\"tables\":\"0\"}", "下载更新文件出错:tables", false)]
        [InlineData("{\"Android\":\"0\"}", "已下载文件出错:Android", false)]
        [InlineData("{\"../evil\":\"0\"}", "更新文件路径错误:../evil", false)]
        public void HotfixStartsFromTheInstalledFilesWithoutAnUpdateListAndStopsOnABadFile(string files, string error, bool opens)
        {
            ClearInstall();
            // The fake server is a folder under PersistentPath holding one file, Android/Android
            // containing "x".
            string server = Path.Combine(PersistentPath, "badserver");
            Directory.CreateDirectory(Path.Combine(server, "Android"));
            File.WriteAllText(Path.Combine(server, "Android", "Android"), "x");
            // File.Delete does not throw for a missing file, so this only removes a config left by
            // an earlier case.
            File.Delete(Path.Combine(server, "Android", "UpdateConfig.txt"));
            // With files set to {"tables":"0"}, the config written is
            // {"Version":"9","Files":{"tables":"0"}}.
            if (files != null) File.WriteAllText(Path.Combine(server, "Android", "UpdateConfig.txt"), "{\"Version\":\"9\",\"Files\":" + files + "}");
            LauncherScenes.UpdateServer = server;
            try
            {
                Start("launcher");
                // Waits for the expected error in the log, then 5 s more so that a switch to
                // MainHall would have had time to happen.
                Assert.True(Host.WaitUntil(() => Host.LogLines.Any(l => l.Contains(error)), 10));
                Host.Wait(5f);
                Assert.Equal(opens, ActiveScene("MainHall"));
                // Checks that nothing was written above the install folder and that the installed
                // Android file is not the server's "x".
                Assert.False(File.Exists(Path.Combine(Installed, "..", "evil")));
                Assert.False(File.Exists(Path.Combine(Installed, "Android")) && File.ReadAllText(Path.Combine(Installed, "Android")) == "x");
            }
            finally { LauncherScenes.UpdateServer = "http://update.videoservice.example"; }
        }

        [Fact]
        public void L2_StartupFadesOutSwitchesScenesIgnoresASecondRequestAndPlacesTheCamera()
        {
            Boot();
            // The rig starts at height 1.5 in MainHall.
            Transform rig = At("Cardboard/GvrMain").transform;
            Assert.Equal(new Vector3(0, 1.5f, 0), rig.position);
            // Two scene requests in a row: the second is ignored while the fade runs, so Cinema is
            // the scene that loads.
            Click("Scenes/Cinema");
            Click("Scenes/Aerospace");
            Assert.True(At("FadeScreen").GetComponent<Fade>().IsFading);
            // Desktops is gone once Cinema is active, and the rig is moved to Cinema's own
            // position.
            Assert.True(Host.WaitUntil(() => ActiveScene("Cinema"), 10));
            Assert.Null(At("Desktops"));
            Assert.Equal(new Vector3(0, 6.725f, 0), rig.position);
            // Within 3 s the fade screen's alpha returns to 0 and the scene stays Cinema.
            Host.Wait(3f);
            Assert.Equal(0f, At("FadeScreen").GetComponent<Image>().color.a);
            Assert.True(ActiveScene("Cinema"));

            // Back returns to MainHall, and Aerospace then puts the rig at its own position.
            Click("Cinema/Back");
            Assert.True(Host.WaitUntil(() => ActiveScene("MainHall"), 10));
            Click("Scenes/Aerospace");
            Assert.True(Host.WaitUntil(() => ActiveScene("Aerospace"), 10));
            Assert.Equal(new Vector3(9.3f, 0.98f, 19.5f), rig.position);
        }

        [Fact]
        public void L3_PreHotfixLoadsTheBundlesItsManifestListsAndPlacesThePatchPrefabs()
        {
            Start("launcher-prehotfix");
            // The log lines are the failure message, so a bundle error shows up in the test
            // output.
            Assert.True(Host.WaitUntil(() => At("LogoPin/Logo") != null, 5), string.Join("\n", Host.LogLines));
            const string Root = "PrefablesManager(Clone)/";
            Assert.All(new[] { "Static/Skybox", "UI/InteractiveUI", "Interactive/Door", "Dynamic/Planet" }, p => Assert.NotNull(At(Root + p)));
            Assert.Equal(Vector3.zero, At("LogoPin/Logo").transform.localPosition);

            PreHotfix pre = At("PreHotfix").GetComponent<PreHotfix>();
            // GetAllDependencies is private, so it is called through reflection; for the data path
            // it returns the bundle names in this order.
            var bundles = typeof(PreHotfix).GetMethod("GetAllDependencies", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pre, new object[] { Application.dataPath });
            Assert.Equal(new[] { "skybox-space", "interactive-ui", "hotfixpfmgr-pf" }, (List<string>)bundles);
        }

        [Fact]
        public void L4_DesktopHomeShowsRecentTilesAddsSwipesAndClosesDesktopsOpensViewsAndQuits()
        {
            Boot();
            // A long title is cut to eight characters plus "..": "Ocean Deep" becomes "Ocean
            // De..".
            Assert.Equal("Ocean De..", TextAt(D0 + "MainMenu/Recent/Video1/Text"));
            Assert.Equal("1001", Poster(D0 + "MainMenu/Recent/Video1"));
            Assert.Equal("图库", TextAt(D0 + "MainMenu/Recent/App3/Text"));
            Assert.False(At(D0 + "MainMenu/SubButtons").activeSelf);

            // A new desktop opens with its main buttons hidden.
            Click(D0 + "MainMenu/MainButtons/NewDesktop");
            Host.Wait(0.5f);
            Assert.True(At("Desktops/Desktop1").activeSelf);
            Assert.False(At("Desktops/Desktop1/MainMenu/MainButtons").activeSelf);
            // SwipeLeft moves Desktop0 to x -2.5, z 2 and brings Desktop1 to the centre at z 3.
            Click(D0 + "MainMenu/SwipeLeft");
            Assert.Equal(new Vector3(-2.5f, 0, 2), At("Desktops/Desktop0").transform.localPosition);
            Assert.Equal(new Vector3(0, 0, 3), At("Desktops/Desktop1").transform.localPosition);
            // CloseDesktop hides Desktop1 rather than destroying it, so NewDesktop can show it
            // again below.
            Click("Desktops/Desktop1/MainMenu/SubButtons/CloseDesktop");
            Assert.False(At("Desktops/Desktop1").activeSelf);

            Click(D0 + "MainMenu/MainButtons/NewDesktop");
            Host.Wait(0.5f);
            // Games swaps the main menu for the app menu and raises the Game flag.
            Click("Desktops/Desktop1/MainMenu/Games");
            Assert.True(At("Desktops/Desktop1/AppMenu").activeSelf);
            Assert.False(At("Desktops/Desktop1/MainMenu").activeSelf);
            Assert.True(At("Desktops/Desktop1/Flags/Game").activeSelf);

            // Quit requests an application quit and logs the back-to-launcher line.
            Click(D0 + "MainMenu/MainButtons/Quit");
            Assert.True(Host.QuitRequested);
            Assert.Contains("quitVRRom: back to the system launcher", Host.LogLines);
        }

        [Fact]
        public void L5_CatalogueShowsEighteenPostersAPagePagesAndAPosterOpensItsFilm()
        {
            Boot();
            Click(D0 + "MainMenu/Movies");
            // Eighteen posters per page, Item0 to Item17; page 1 ends with film 1017.
            Assert.True(Host.WaitUntil(() => At(Menu + "Items/Item17")?.GetComponent<RawImage>().texture != null, 10));
            Assert.Equal("1017", Poster(Menu + "Items/Item17"));
            Click(Menu + "Next");
            // Page 2 starts at 1018.
            Assert.True(Host.WaitUntil(() => At(Menu + "Items/Item17").activeSelf && Poster(Menu + "Items/Item0") == "1018", 10));
            Click(Menu + "Next");
            // The third page is short: Item0 to Item3 hold 1036 to 1039 and Item4 onwards are
            // hidden.
            Assert.True(Host.WaitUntil(() => At(Menu + "Items/Item3").activeSelf && Poster(Menu + "Items/Item3") == "1039", 10));
            Assert.False(At(Menu + "Items/Item4").activeSelf);
            // Next on the last page keeps it, and Pre returns to the full page 2.
            Click(Menu + "Next");
            Host.Wait(0.5f);
            Assert.Equal("1036", Poster(Menu + "Items/Item0"));
            Click(Menu + "Pre");
            Assert.True(Host.WaitUntil(() => At(Menu + "Items/Item17").activeSelf, 10));

            // Item17 on page 2 is film 1018 + 17 = 1035, and it plays with the 3DLeft screen shown
            // and IMAX hidden.
            Click(Menu + "Items/Item17");
            MediaPlayerCtrl player = At(D0 + "Movie/MovieScreen").GetComponent<MediaPlayerCtrl>();
            Assert.True(Host.WaitUntil(() => player.m_strFileName == "http://media.moviehub.example/film/1035.mp4", 10));
            Assert.True(At(D0 + "Movie/MovieScreen/3DLeft").activeSelf);
            Assert.False(At(D0 + "Movie/MovieScreen/IMAX").activeSelf);
            // Back from the player returns to the home menu with the Home flag set.
            Click(Panel + "Back");
            Assert.True(At(D0 + "MainMenu").activeSelf && At(D0 + "Flags/Home").activeSelf);

            Click(D0 + "MainMenu/Movies");
            Click(Menu + "Back");
            Assert.True(At(D0 + "MainMenu").activeSelf);
            Assert.True(At(D0 + "Flags/Home").activeSelf);

            // From an empty catalogue cache, as at the app's start: Next twice before a page
            // arrives, with one poster missing on the page shown.
            ((System.Collections.IList)typeof(VideoMenu).GetField("m_VideoList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Item1 would have held 1037, the unserved poster.
            Unserved("http://img.moviehub.example/poster/1037.png", () =>
            {
                Click(D0 + "MainMenu/Movies");
                Click(Menu + "Next");
                Click(Menu + "Next");
                Assert.True(Host.WaitUntil(() => At(Menu + "Items/Item3").activeSelf, 10));
            });
            Assert.Equal("1039", Poster(Menu + "Items/Item3"));
            // The missing poster hides its slot instead of shifting the later films forward.
            Assert.False(At(Menu + "Items/Item1").activeSelf);
            Click(Menu + "Pre");
            Assert.True(Host.WaitUntil(() => At(Menu + "Items/Item17").activeSelf, 10));
            Assert.Equal("1018", Poster(Menu + "Items/Item0"));
        }

        [Fact]
        public void L6_PanelPlaysPausesSeeksSetsVolumeLocksHidesAndMaximises()
        {
            Boot();
            Click(D0 + "MainMenu/Recent/Video0");
            VideoCtrl video = At(D0 + "Movie/MovieScreen").GetComponent<VideoCtrl>();
            // Recent Video0 plays; after 1.1 s the loading slider and spinner are hidden and the
            // times read 0:20 and 0:01.
            Assert.True(Host.WaitUntil(() => video.IsPlaying, 10));
            Host.Wait(1.1f);
            Assert.False(At(D0 + "Movie/SliderBackground").activeSelf || At(D0 + "Movie/NetTip/Spinner").activeSelf);
            Assert.Equal("0:20", TextAt(Panel + "TotalTime"));
            Assert.Equal("0:01", TextAt(Panel + "PlayTime"));

            // Pause shows Play and freezes PlayTime through 1.5 s of waiting.
            Click(Panel + "Pause");
            Assert.True(At(Panel + "Play").activeSelf);
            int paused = video.PlayTime;
            Host.Wait(1.5f);
            Assert.Equal(paused, video.PlayTime);
            Click(Panel + "Play");
            Assert.False(At(Panel + "Play").activeSelf);
            // Clicking the Bar seeks to 10 s, half of the 20-second length.
            Click(Panel + "Bar");
            Assert.Equal(10, video.PlayTime);

            float volume = AppOpenManager.GetInstance().mSoundVolume;
            // VolumeDown lowers the volume by 0.1 within 0 to 1 and shows the Volume indicator,
            // which is gone by 2.1 s.
            Click(Panel + "VolumeDown");
            Assert.Equal(Mathf.Clamp01(volume - 0.1f), AppOpenManager.GetInstance().mSoundVolume, 3);
            Assert.True(At(Panel + "Volume").activeSelf);
            Host.Wait(2.1f);
            Assert.False(At(Panel + "Volume").activeSelf);

            GvrHead head = At("Cardboard/GvrMain/Head").GetComponent<GvrHead>();
            // Lock turns off head rotation tracking; a tilt to 0.6 and back to 0 turns it on
            // again.
            Click(Panel + "Lock");
            Assert.False(head.trackRotation);
            Host.Command("tilt 0.6");
            Host.Wait(0.2f);
            Host.Command("tilt 0");
            Assert.True(head.trackRotation);

            // Gazing at the IMAX screen for 3.1 s hides the controls, and leaving it shows them.
            Host.Command("enter " + D0 + "Movie/MovieScreen/IMAX");
            Host.Wait(3.1f);
            Assert.False(At(Panel.TrimEnd('/')).activeSelf);
            Host.Command("exit " + D0 + "Movie/MovieScreen/IMAX");
            Assert.True(At(Panel.TrimEnd('/')).activeSelf);
            Assert.True(Host.WaitUntil(() => Host.LogLines.Contains("mOnVideoEnd"), 10));

            // MaxMin toggles the desktop scale between 1.5 and 1.
            Click(Panel + "MaxMin");
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), At("Desktops/Desktop0").transform.localScale);
            Click(Panel + "MaxMin");
            Assert.Equal(Vector3.one, At("Desktops/Desktop0").transform.localScale);
            Click(Panel + "Back");
            Assert.True(At(D0 + "MainMenu").activeSelf);
            Assert.False(At(D0 + "Movie").activeSelf);
        }

        [Fact]
        public void L7_AppsOpenOnceOnTheirDesktopsScreenTheInputMethodTypesIntoTheGazedAppAndRecentsPersist()
        {
            Boot();
            // Opens a second desktop so that the two displays can hold different apps.
            Click(D0 + "MainMenu/MainButtons/NewDesktop");
            Host.Wait(0.5f);
            Click("Desktops/Desktop1/MainMenu/Photos");
            // The gallery is already on display 2 from Desktop1, so its recent tile on Desktop0
            // does not open it on display 1.
            Click(D0 + "MainMenu/Recent/App3");
            Assert.Equal("com.android.gallery3d", VRService.DisplayApp[2]);
            Assert.False(VRService.DisplayApp.ContainsKey(1));
            // The browser is not open anywhere, so Desktop0 opens it on display 1.
            Click(D0 + "MainMenu/Recent/App0");
            Assert.Equal("com.android.browser", VRService.DisplayApp[1]);

            // Gazing at Desktop0's app surface makes it the input method's target, so "hello" goes
            // to display 1.
            Host.Command("enter " + D0 + "AppView/AppScreen_PC/Surface");
            VRService.ShowInputMethod(true);
            GameObject pad = At(D0 + "IMEInput0/InputScreen/Pad");
            Assert.True(pad.activeSelf);
            Host.Command("enter " + D0 + "IMEInput0/InputScreen/Pad/Display");
            VRService.Type("hello");
            Host.Frame();
            Assert.Equal("hello", VRService.DisplayText[1]);
            // Hiding the pad takes up to 0.5 s.
            VRService.ShowInputMethod(false);
            Host.Wait(0.5f);
            Assert.False(pad.activeSelf);
            // Show, hide, show in quick succession must leave the pad visible after 0.5 s.
            Host.Command("enter " + D0 + "AppView/AppScreen_PC/Surface");
            VRService.ShowInputMethod(true);
            VRService.ShowInputMethod(false);
            VRService.ShowInputMethod(true);
            Host.Wait(0.5f);
            Assert.True(pad.activeSelf);

            // Recent videos are stored as JSON under the product name + "_RecentVideo", newest
            // first.
            var recent = LitJson.JsonMapper.ToObject<ProgramInfo[]>(PlayerPrefs.GetString(Application.productName + "_RecentVideo"));
            Assert.Equal(new[] { 1002, 1001, 772 }, recent.Select(p => p.programId));
        }

        [Fact]
        public void RecentListKeepsTheNewestFirstWithoutDuplicatesUpToItsCapacity()
        {
            _ = Server;
            Host.Reset();
            PlayerPrefs.DeleteKey("recent-test");
            // Capacity 2, with two records equal when their package names match; each call builds
            // a new list read from the same PlayerPrefs key.
            RecentList<AppInfo> List() => new RecentList<AppInfo>("recent-test", 2, a => b => a.PackageName == b.PackageName);
            RecentList<AppInfo> list = List();
            // Adding a, b, a, c: the second a moves to the front instead of being added twice, and
            // c pushes b out, leaving c then a.
            foreach (string p in new[] { "a", "b", "a", "c" }) list.AddRecord(new AppInfo(p));
            RecentList<AppInfo> stored = List();
            Assert.Equal(2, stored.Count);
            Assert.Equal(new[] { "c", "a" }, new[] { stored.GetRecord(0).PackageName, stored.GetRecord(1).PackageName });
        }

        [Fact]
        public void L8_BackKeyTogglesTheCameraRigFollowsTheGyroNetworkTextShowsAndHttpCameraAsks()
        {
            int hits = Boot();
            Host.Command("key Escape");
            // The first Escape hides the Skybox and starts the webcam view; the second restores
            // the Skybox and hides the view.
            Assert.False(At("Skybox").activeSelf);
            Assert.True(((WebCamTexture)At("WebCamManager/WebCamView").GetComponent<RawImage>().texture).isPlaying);
            Host.Command("key Escape");
            Assert.True(At("Skybox").activeSelf);
            Assert.False(At("WebCamManager/WebCamView").activeSelf);

            // The stereo cameras sit 0.32 either side of centre, with distortion K1 at 0.3.
            Assert.Equal(-0.32f, At("DorterenRig/Stereo/LeftCamera").transform.localPosition.x, 3);
            Assert.Equal(0.32f, At("DorterenRig/Stereo/RightCamera").transform.localPosition.x, 3);
            Assert.Equal(0.3f, At("DorterenRig/Stereo/RightCamera").GetComponent<DorterenCamera>().distortionMaterial.GetFloat("_K1"), 3);
            // After one frame the rig's rotation must be within 0.1 degree of the head pose set by
            // Look.
            Host.Look(10, 30);
            Host.Frame();
            Assert.True(Quaternion.Angle(Host.Head, At("DorterenRig").transform.rotation) < 0.1f);

            Click(D0 + "MainMenu/Recent/Video0");
            Assert.True(Host.WaitUntil(() => At(D0 + "Movie/MovieScreen").GetComponent<VideoCtrl>().IsPlaying, 10));
            // Losing the network shows the offline message with the spinner; a LAN link shows the
            // Wi-Fi message, stops the spinner and hides the text by 2.1 s.
            Application.internetReachability = NetworkReachability.NotReachable;
            Host.Frame();
            Assert.Equal("未连接到网络，请检查网络连接.", TextAt(D0 + "Movie/NetTip/Text"));
            Assert.True(At(D0 + "Movie/NetTip/Spinner").activeSelf);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Host.Frame();
            Assert.Equal("WiFi 已连接.", TextAt(D0 + "Movie/NetTip/Text"));
            Assert.False(At(D0 + "Movie/NetTip/Spinner").activeSelf);
            Host.Wait(2.1f);
            Assert.False(At(D0 + "Movie/NetTip/Text").activeSelf);

            // Each HttpCamera button sends its request in turn, with 0.2 s for each reply.
            foreach (string b in new[] { "Category", "Program", "PlayInfo" })
            {
                Click("HttpCamera/" + b);
                Host.Wait(0.2f);
            }
            Assert.Contains("GET future.videoservice.example/api/API/V1/Category/ProgramList?categoryCode=1&pageStart=0&pageSize=18", HitsSince(hits));
            // The program list for category 1 holds the 18 items requested, and the play info for
            // 772 has fid "v772".
            Assert.Equal(18, HttpCamera.sVideoInfo[1].Count);
            Assert.Equal("v772", HttpCamera.mVooleInfo.fid);

            // With no Skybox the back key changes nothing, pressed twice; a rig with distortion on
            // and no distortion texture starts its cameras without one.
            Object.DestroyImmediate(At("Skybox"));
            // A WebCamManager whose only reference is a RawImage set through m_ShowTex.
            using (Host.DeferAwake())
                SceneKit.Set(SceneKit.Add<WebCamManager>("NoSkybox", null), "m_ShowTex", SceneKit.Add<RawImage>("View", null));
            Host.Command("key Escape");
            Host.Command("key Escape");
            // The plain rig has distortion enabled, a single LeftCamera and no distortion texture.
            Transform plain = SceneKit.Make("PlainRig", null, typeof(DorterenCameraController)).transform;
            plain.GetComponent<DorterenCameraController>().enableDistortion = true;
            SceneKit.Make("LeftCamera", plain, typeof(Camera), typeof(DorterenCamera));
            Host.Frame();
            // No NullReferenceException may appear in the log from any of the steps above.
            Assert.DoesNotContain(Host.LogLines, l => l.Contains("NullReferenceException"));
        }
    }
}
