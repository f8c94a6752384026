// What the Unity scenes of the launcher (part 002's older version) would hold: "launcher" (Hotfix
// with its loading screen), the scenes its asset bundles name (Startup with the fade and the
// Cardboard rig; MainHall with the desktops and devices; Cinema; Aerospace) and
// "launcher-prehotfix" (PreHotfix, whose patch prefab PrefablesManager places its prefabs). The
// installed package both read as Application.dataPath (a zip like the APK) and its streaming
// assets are made here from plain data, into a folder under the temp folder unless the
// environment names the paths. The update server's files are under stubs/Server/data/www.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using com.dorteren.vr;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Examples.SceneKit;

namespace Examples
{
    /// <summary>
    /// Builds the launcher's scenes and prefabs in code and writes the installed package they read.
    /// Register ties scene names to builders and prefab paths to factories, with the four scenes
    /// opened from bundles marked bundleOnly. It also adds console commands for the input method,
    /// typing and network reachability. Both launcher scenes call PreparePackage before creating
    /// any object, so UpdateConfig.txt, LocalBundleServer.txt and the zipped patch exist, as
    /// streaming assets and inside the zip at Application.dataPath, before Hotfix or PreHotfix is
    /// added. Zip packs entries in name order, without compression and with one fixed time, so the
    /// same entries always give the same bytes.
    /// </summary>
    public static class LauncherScenes
    {
        /// <summary>What the package's LocalBundleServer.txt names (tests may point it elsewhere).</summary>
        public static string UpdateServer = "http://update.videoservice.example";
        /// <summary>
        /// Goes into UpdateConfig.txt and names the patch file, which for this value is
        /// "1.0.0_patch.zip".
        /// </summary>
        public const string Version = "1.0.0";

        /// <summary>The patch inside the package: bundle, asset entry, entry text. Its manifest also
        /// lists PreHotfix's bundles; startup-scene and mainhall-scene are those of the update server,
        /// its tables are older, and the server no longer lists the PreHotfix bundles.</summary>
        static readonly string[][] Patch =
        {
            new[] { "Android", "AssetBundleManifest", "startup-scene:1:\ntables:1:\nmainhall-scene:1:\nhotfixpfmgr-pf:1:skybox-space,interactive-ui\nskybox-space:1:\ninteractive-ui:1:\n" },
            new[] { "startup-scene", "Startup.unity", "Startup" },
            new[] { "tables", "Interactive.json", "[{\"id\":1,\"progress_time\":1.0,\"click_able\":1}]" },
            new[] { "mainhall-scene", "MainHall.unity", "MainHall" },
            new[] { "hotfixpfmgr-pf", "PrefablesManager.prefab", "launcher/PrefablesManager" },
            new[] { "skybox-space", "Skybox.prefab", "launcher/Skybox" },
            new[] { "interactive-ui", "InteractiveUI.prefab", "launcher/InteractiveUI" },
        };

        public static void Register()
        {
            Host.RegisterScene("launcher", BuildLauncher);
            Host.RegisterScene("launcher-prehotfix", BuildPreHotfix);
            Host.RegisterScene("Startup", BuildStartup, bundleOnly: true);
            Host.RegisterScene("MainHall", BuildMainHall, bundleOnly: true);
            Host.RegisterScene("Cinema", () => BuildHall("Cinema"), bundleOnly: true);
            Host.RegisterScene("Aerospace", () => BuildHall("Aerospace"), bundleOnly: true);
            Host.RegisterPrefab("launcher/PrefablesManager", BuildPrefablesManager);
            // Only the Door factory sets a layer, putting the door on INTERACTIVE.
            Host.RegisterPrefab("launcher/Skybox", () => new GameObject("Skybox") { isStatic = true });
            Host.RegisterPrefab("launcher/InteractiveUI", () => Make("InteractiveUI", null, typeof(RectTransform)));
            Host.RegisterPrefab("launcher/Door", () => new GameObject("Door") { layer = (int)Layer.INTERACTIVE });
            Host.RegisterPrefab("launcher/Planet", () => Make("Planet", null));
            Host.RegisterPrefab("launcher/Logo", () => Make("Logo", null));
            // The user at the system's input method, and the network coming and going.
            Host.Commands["ime"] = arg => VRService.ShowInputMethod(arg != "off");
            Host.Commands["type"] = VRService.Type;
            // "off" makes the network unreachable and "mobile" makes it reachable over carrier
            // data. Any other argument, null included, makes it reachable over the local network.
            Host.Commands["net"] = arg => Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable
                : arg == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        // ------------------------------------------------------------ the package

        /// <summary>Writes the package (UpdateConfig.txt, LocalBundleServer.txt and the patch under
        /// assets/) and the same files as streaming assets, where the paths are the example's own.</summary>
        public static void PreparePackage()
        {
            // Both launcher scenes use this one folder, so whichever is built later rewrites the
            // same files.
            string dir = Path.Combine(Path.GetTempPath(), "standin", "launcher");
            // Name and bytes of each package file. The patch is a zip holding one entry per
            // bundle, and each entry is itself a zip with a single asset. For example, entry
            // "hotfixpfmgr-pf" holds a zip whose "PrefablesManager.prefab" reads
            // launcher/PrefablesManager, the path BuildPrefablesManager is registered under. The
            // manifest lines read name:1:dependencies, and only hotfixpfmgr-pf has dependencies
            // (skybox-space, interactive-ui). UpdateConfig.txt lists no files and points both of
            // its server fields at UpdateServer.
            var files = new[]
            {
                ("UpdateConfig.txt", Encoding.UTF8.GetBytes("{\"Version\":\"" + Version + "\",\"VersionCode\":1,\"Platform\":\"Android\",\"AndroidInner\":\"" + UpdateServer + "\",\"AndroidRelease\":\"" + UpdateServer + "\",\"Files\":{}}")),
                ("LocalBundleServer.txt", Encoding.UTF8.GetBytes(UpdateServer)),
                (Version + "_patch.zip", Zip(Patch.Select(b => (b[0], Zip((b[1], Encoding.UTF8.GetBytes(b[2])))))))
            };
            // When STANDIN_STREAMING_ASSETS_PATH is set to something non-empty, the existing path
            // and whatever it holds are left alone and nothing is written there.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_STREAMING_ASSETS_PATH")))
            {
                Application.streamingAssetsPath = Path.Combine(dir, "streaming");
                // CreateDirectory also makes the missing parent folders and does nothing if the
                // folder exists; WriteAllBytes then overwrites each file.
                Directory.CreateDirectory(Application.streamingAssetsPath);
                foreach (var f in files) File.WriteAllBytes(Path.Combine(Application.streamingAssetsPath, f.Item1), f.Item2);
            }
            // STANDIN_DATA_PATH works the same way for the package: if it is set,
            // Application.dataPath is left as it is.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_DATA_PATH")))
            {
                // dataPath names a file, not a folder: a zip that the launcher reads the way it
                // reads the installed package.
                Application.dataPath = Path.Combine(dir, "launcher.apk");
                // Each name gets the "assets/" prefix. Zip sorts the names ordinally, so the
                // entries come out as assets/1.0.0_patch.zip, assets/LocalBundleServer.txt,
                // assets/UpdateConfig.txt, because '1' sorts before 'L', which sorts before 'U'.
                File.WriteAllBytes(Application.dataPath, Zip(files.Select(f => ("assets/" + f.Item1, f.Item2))));
            }
        }

        /// <summary>A zip as the stub server makes a bundle of a folder: stored, fixed time, names in order.</summary>
        public static byte[] Zip(params (string name, byte[] data)[] entries) => Zip(entries.AsEnumerable());

        /// <summary>
        /// Sorting by ordinal name makes the entry order independent of the order the caller lists
        /// entries in.
        /// </summary>
        public static byte[] Zip(IEnumerable<(string name, byte[] data)> entries)
        {
            // leaveOpen is true because disposing the archive writes its central directory into
            // the stream, so the stream must still be open when ToArray runs after the using
            // block.
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var (name, data) in entries.OrderBy(e => e.name, StringComparer.Ordinal))
                {
                    // Entries are stored uncompressed, so each entry's bytes appear as given.
                    ZipArchiveEntry e = zip.CreateEntry(name, CompressionLevel.NoCompression);
                    // A fixed time keeps the archive bytes from depending on when it was made.
                    e.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream s = e.Open()) s.Write(data);
                }
            return ms.ToArray();
        }

        // ------------------------------------------------------------ scenes

        static void BuildLauncher()
        {
            // The package is written before the loading screen and the Hotfix object are created.
            PreparePackage();
            MainCamera();
            Transform loading = Make("Loading", null).transform;
            LoadingCtrl ctrl = loading.gameObject.AddComponent<LoadingCtrl>();
            // Set takes name/value pairs: a spinning ring, a progress text starting at "0%" and
            // the door light's renderer.
            Set(ctrl, "mRot", Make("Ring", loading).transform, "mText", Text("Progress", loading, "0%"), "mDoorLight", Add<MeshRenderer>("DoorLight", loading));
            Add<Hotfix>("Hotfix", null);
        }

        static void BuildPreHotfix()
        {
            PreparePackage();
            MainCamera();
            Make("LogoPin", null);
            Add<PreHotfix>("PreHotfix", null);
        }

        /// <summary>
        /// Builds the prefab whose four child transforms are PrefabManager's parents.
        /// </summary>
        static GameObject BuildPrefablesManager()
        {
            GameObject go = Make("PrefablesManager", null);
            // mPrefabs loads five prefabs with the "launcher/" prefix, the same paths whose
            // factories Register adds.
            Set(go.AddComponent<PrefabManager>(), "mStatic", Make("Static", go.transform).transform, "mUI", Make("UI", go.transform).transform,
                "mDynamic", Make("Dynamic", go.transform).transform, "mInteractive", Make("Interactive", go.transform).transform,
                "mPrefabs", new[] { "Skybox", "InteractiveUI", "Door", "Planet", "Logo" }.Select(p => Resources.Load<GameObject>("launcher/" + p)).ToArray());
            return go;
        }

        /// <summary>
        /// The stereo rig as in the other scenes, plus GvrViewerMain, a full-screen fade image and
        /// the Startup object, which is added last.
        /// </summary>
        static void BuildStartup()
        {
            Transform cardboard = Make("Cardboard", null).transform;
            Make("GvrViewerMain", cardboard, typeof(GvrViewer));
            Transform head = Make("Head", Make("GvrMain", cardboard).transform, typeof(GvrHead)).transform;
            Camera camera = MainCamera();
            camera.transform.SetParent(head, false);
            camera.gameObject.AddComponent<StereoController>();
            Make("EventSystem", cardboard, typeof(EventSystem), typeof(GazeInputModule));
            Image fade = Add<Image>("FadeScreen", null);
            // Fade gets the same Image it sits on as its fade image.
            Set(fade.gameObject.AddComponent<Fade>(), "mFadeImage", fade);
            Add<Startup>("Startup", null);
        }

        /// <summary>
        /// Startup.Instance is read when Back is clicked, not when the hall is built, so the button
        /// relies on a Startup object still existing at that point.
        /// </summary>
        static void BuildHall(string name)
        {
            Transform hall = Make(name, null).transform;
            Button("Back", hall, () => Startup.Instance.LoadScene(SceneDef.MainHall));
        }

        static void BuildMainHall()
        {
            Make("Skybox", null);
            Add<RecentMgr>("RecentMgr", null);
            Add<OpenAppList>("OpenAppList", null);
            Transform scenes = Make("Scenes", null).transform;
            // These lambdas also go through Startup.Instance, which the Startup scene provides.
            Button("Cinema", scenes, () => Startup.Instance.LoadScene(SceneDef.Cinema));
            Button("Aerospace", scenes, () => Startup.Instance.LoadScene(SceneDef.Aerospace));

            Transform reticle = Make("CustomReticle", null).transform;
            Transform tips = Make("Tips", reticle).transform;
            Transform tipsBase = Make("Base", tips, typeof(CanvasGroup)).transform;
            // The InteractiveTips is added here before CustomReticle is wired, because that wiring
            // finds it on tips with GetComponent. Reversing the two steps would wire a null.
            Set(tips.gameObject.AddComponent<InteractiveTips>(), "mTipsBase", tipsBase, "mText", Text("Text", tipsBase));
            // The tips start hidden.
            tipsBase.gameObject.SetActive(false);
            Image gaze = Add<Image>("Gaze", reticle);
            Set(reticle.gameObject.AddComponent<CustomReticle>(), "mGazeImage", gaze, "mProgressBG", Add<Image>("ProgressBG", reticle),
                "mProgressImage", Add<Image>("Progress", reticle), "mGazeAnim", gaze.gameObject.AddComponent<Animator>(), "mTips", tips.GetComponent<InteractiveTips>());

            Transform pad = Make("Pad", Make("InputScreen", null).transform, typeof(CanvasGroup)).transform;
            // InputScreen goes on the parent "InputScreen" object, not on Pad, and gets Pad as its
            // root and a RawImage as its display.
            Set(pad.parent.gameObject.AddComponent<InputScreen>(), "m_PadRoot", pad, "m_Display", Add<RawImage>("Display", pad));

            Transform webCam = Make("WebCamManager", null).transform;
            Set(webCam.gameObject.AddComponent<WebCamManager>(), "m_ShowTex", Add<RawImage>("WebCamView", webCam));

            Transform camera = Make("HttpCamera", null).transform;
            HttpCamera http = camera.gameObject.AddComponent<HttpCamera>();
            // Each button calls one HttpCamera request method.
            Button("Category", camera, http.GetCategory);
            Button("Program", camera, http.GetProgram);
            Button("PlayInfo", camera, http.GetPlayURL);

            // The headset's own stereo rig: gyro head, two eye cameras with barrel distortion.
            Transform rig = Make("DorterenRig", null, typeof(MouseLook), typeof(DorterenPlayerController)).transform;
            // Distortion is turned on here, and the distortion component gets its shader by name
            // through Shader.Find.
            Transform stereo = Make("Stereo", rig, typeof(DorterenCameraController)).transform;
            stereo.GetComponent<DorterenCameraController>().enableDistortion = true;
            stereo.gameObject.AddComponent<DorterenDistortionTexture>().distortionShader = Shader.Find("Dorteren/Distortion");
            Make("LeftCamera", stereo, typeof(Camera), typeof(DorterenCamera));
            Make("RightCamera", stereo, typeof(Camera), typeof(DorterenCamera));

            Transform desktops = Make("Desktops", null).transform;
            // A single item template, a RawImage with a Text child, is built once and shared by
            // all three desktops' video menus.
            GameObject item = Host.BuildPrefab(() => { GameObject g = Make("Item", null, typeof(RawImage)); Text("Text", g.transform); return g; });
            // Three desktops; only desktop 0 stays active, because 1 and 2 are switched off below.
            Desktop[] list = Enumerable.Range(0, 3).Select(i => BuildDesktop(i, desktops, item)).ToArray();
            Set(desktops.gameObject.AddComponent<DesktopManager>(), "m_Desktops", list);
            list[1].gameObject.SetActive(false);
            list[2].gameObject.SetActive(false);
        }

        /// <summary>"DesktopN": home (MainMenu), video catalogue, app menu, app screen (with the input
        /// field IMEInputN) and the movie view (screens, player, control panel, network text).</summary>
        static Desktop BuildDesktop(int index, Transform parent, GameObject item)
        {
            Transform d = Make("Desktop" + index, parent).transform;
            // The index picks x and z from the two arrays: desktop 0 sits at (0, 0, 3), desktop 1
            // at (-2.5, 0, 2) and desktop 2 at (2.5, 0, 2). An index above 2 throws.
            d.localPosition = new Vector3(new[] { 0f, -2.5f, 2.5f }[index], 0, new[] { 3f, 2f, 2f }[index]);
            Desktop desktop = d.gameObject.AddComponent<Desktop>();

            Transform home = Make("MainMenu", d).transform;
            Transform recent = Make("Recent", home).transform, mainButtons = Make("MainButtons", home).transform;
            // Three recent-video slots carry a RawImage on the slot itself, while the four app
            // slots get a RawImage child; every slot gets a Text.
            Transform[] videos = Enumerable.Range(0, 3).Select(i => Make("Video" + i, recent, typeof(RawImage)).transform).ToArray();
            Transform[] apps = Enumerable.Range(0, 4).Select(i => Make("App" + i, recent).transform).ToArray();
            foreach (Transform t in videos.Concat(apps)) Text("Text", t);
            foreach (Transform t in apps) Add<RawImage>("Image", t);
            MainMenu menu = home.gameObject.AddComponent<MainMenu>();
            Set(menu, "m_App", Make("Apps", home), "m_Game", Make("Games", home), "m_Movie", Make("Movies", home), "m_Photo", Make("Photos", home),
                "m_RecentVideo", videos, "m_RecentApp", apps, "m_SetupBtn", Make("Setup", mainButtons), "m_CopyBtn", Make("NewDesktop", mainButtons),
                "m_SoundBtn", Make("Voice", mainButtons), "m_CloseAppBtn", Make("Quit", mainButtons),
                "m_CloseScreenBtn", Make("CloseDesktop", Make("SubButtons", home).transform), "m_SwapLeft", Make("SwipeLeft", home), "m_SwapRight", Make("SwipeRight", home));

            Transform catalogue = Make("VideoMenu", d).transform;
            VideoMenu videoMenu = catalogue.gameObject.AddComponent<VideoMenu>();
            Set(videoMenu, "m_ItemPrefab", item, "m_Pre", Make("Pre", catalogue), "m_Back", Make("Back", catalogue), "m_Next", Make("Next", catalogue),
                "m_ItemContainer", Make("Items", catalogue).transform);
            // The catalogue starts hidden.
            catalogue.gameObject.SetActive(false);

            AppMenu appMenu = Add<AppMenu>("AppMenu", d);
            AppScreen appScreen = Add<AppScreen>("AppScreen_PC", Make("AppView", d).transform);
            // Displays are numbered from 1, so desktop 0 shows display 1.
            appScreen.DisplayID = index + 1;
            Make("Surface", appScreen.transform, typeof(MeshRenderer));
            Make("IMEInput" + index, d);

            Transform movie = Make("Movie", d).transform;
            GameObject screen = Make("MovieScreen", movie, typeof(MediaPlayerCtrl));
            // VideoCtrl shares the screen object with the MediaPlayerCtrl added on the line
            // before.
            VideoCtrl video = screen.AddComponent<VideoCtrl>();
            GameObject sliderBackground = Make("SliderBackground", movie);
            sliderBackground.SetActive(false);
            // The order of these names fixes s, and the Set below maps s[0] to s[5] in that same
            // order. Set returns the component it was given, which is why its result can be the
            // value of mScreenCtrl.
            GameObject[] s = new[] { "IMAX", "3DLeft", "3DRight", "360IMAX", "360VRLeft", "360VRRight" }.Select(n => Make(n, screen.transform, typeof(MeshRenderer))).ToArray();
            Set(video, "mScreenCtrl", Set(screen.AddComponent<ScreenCtrl>(), "ScreenIMAX", s[0], "Screen3DLeft", s[1], "Screen3DRight", s[2], "Screen360IMAX", s[3],
                "Screen360VRLeft", s[4], "Screen360VRRight", s[5], "Sliderbackground", sliderBackground));

            Transform panelRoot = Make("VideoCtrlPanel", movie).transform;
            VideoCtrlPanel panel = panelRoot.gameObject.AddComponent<VideoCtrlPanel>();
            Transform controls = Make("Controls", panelRoot).transform;
            RectTransform bar = (RectTransform)Make("Bar", controls, typeof(RectTransform)).transform;
            // The seek bar is 400 by 10, with Fill as its child.
            bar.sizeDelta = new Vector2(400, 10);
            GameObject volume = Make("Volume", controls);
            // Ten step images, highlighted in green.
            Set(volume.AddComponent<ColorProgressAble>(), "m_Images", Enumerable.Range(0, 10).Select(i => Add<Image>("Step" + i, volume.transform)).ToArray(), "m_HighLight", Color.green);
            GameObject lockButton = Button("Lock", controls, panel.OnLock).gameObject;
            // Empty lists, so the lock button's UIHighLight has nothing to recolour.
            Set(lockButton.AddComponent<UIHighLight>(), "m_ChangeColorList", new Graphic[0], "m_HighLightList", new Color[0]);
            Set(panel, "mPlay", Button("Play", controls, panel.OnPlay).gameObject, "mPause", Button("Pause", controls, panel.OnPause).gameObject,
                "mLock", lockButton, "mVolumeShow", volume, "mFill", Make("Fill", bar, typeof(RectTransform)).transform, "mPlayTime", Text("PlayTime", controls),
                "mTotalTime", Text("TotalTime", controls), "mCtrlPanel", controls.gameObject, "m_CenterPanel", screen.transform, "mVideoCtrl", video);
            Button("VolumeUp", controls, () => panel.OnVolume(0.1f));
            Button("VolumeDown", controls, () => panel.OnVolume(-0.1f));
            Button("MaxMin", controls, panel.OnMaxMin);
            // Back runs two listeners in the order they were added: panel.OnBack first, then
            // desktop.ShowHome.
            Button("Back", controls, panel.OnBack).onClick.AddListener(desktop.ShowHome);
            // Clicking the bar calls OnSliderClick through an EventTrigger entry, not through a
            // Button.
            var seek = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            seek.callback.AddListener(panel.OnSliderClick);
            bar.gameObject.AddComponent<EventTrigger>().triggers.Add(seek);
            On(screen, EventTriggerType.PointerEnter, panel.OnEnterScreen);
            On(screen, EventTriggerType.PointerExit, panel.OnExitScreen);

            Transform net = Make("NetTip", movie).transform;
            CheckInternet check = net.gameObject.AddComponent<CheckInternet>();
            check.loadingIcon = Make("Spinner", net);
            // The spinner and the network text both start hidden.
            check.loadingIcon.SetActive(false);
            GameObject netText = Text("Text", net).gameObject;
            netText.SetActive(false);
            Set(check, "internettext", netText);

            Transform flags = Make("Flags", d).transform;
            // m_SelectFlags follows the order App, Game, Movie, Photo, Home.
            Set(desktop, "m_Home", menu, "m_VideoMenu", videoMenu, "m_AppMenu", appMenu, "m_AppScreen", appScreen, "m_Movie", movie.gameObject, "m_VideoCtrl", video,
                "m_SelectFlags", new[] { "App", "Game", "Movie", "Photo", "Home" }.Select(n => Make(n, flags)).ToArray());
            return desktop;
        }
    }
}
