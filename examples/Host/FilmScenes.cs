// What the film browser's scene of the older version would hold: the Cardboard rig with its Canvas
// (httpload's online list "localList" with 8 poster slots, Addpage and Minuspage; the detail panel
// with the play button; videolist's 8 file slots with GetFilename; TogglePanle's tabs), the NGUI
// UIRoot with MessageBox and the MessageBoxPanel prefab, and that build's other scenes: the player
// at build index 1 (httpload's LoadLevel(1)) and "Cinema" (videolist), holding ClickTwiceToQuitApp.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Examples.SceneKit;

namespace Examples
{
    /// <summary>
    /// Builds the film browser's scenes in code. Register adds only the "films" scene and the
    /// message-box prefab, and building "films" registers the two player scenes. BuildFilms puts
    /// one httpload and one TogglePanle on the canvas and wires them to everything else: httpload
    /// gets eight poster buttons, a paging pair and a detail panel, videolist gets eight
    /// GetFilename slots, and TogglePanle gets tabs pointing at the online list, the local list and
    /// the detail panel. The detail and local panels start hidden, so the online list shows first.
    /// Objects whose hover clips the components play get an Animation through Hover.
    /// </summary>
    public static class FilmScenes
    {
        /// <summary>The folder videolist lists in place of its "G:/video/" (FILMS_VIDEO_FOLDER); null keeps the code's.</summary>
        public static string VideoFolder = Environment.GetEnvironmentVariable("FILMS_VIDEO_FOLDER");

        /// <summary>
        /// Only hands builders to the host; no object exists until a scene or the prefab is asked
        /// for.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("films", BuildFilms, 20);
            Host.RegisterPrefab("MessageBoxPanel", BuildMessageBoxPanel);
        }

        static void BuildFilms()
        {
            // This build's scene list: the player at index 1 and "Cinema", for this run.
            Host.RegisterScene("FilmPlayer", BuildPlayer, 1);
            // Registered with no index, unlike FilmPlayer; both names build the same player scene.
            Host.RegisterScene("Cinema", BuildPlayer);

            // The rig root holds GvrMain, whose Head carries the main camera, so the camera
            // follows the head's transform.
            Transform cardboard = Make("Cardboard", null).transform;
            Transform head = Make("Head", Make("GvrMain", cardboard).transform, typeof(GvrHead)).transform;
            Camera camera = MainCamera();
            // worldPositionStays false keeps the camera's local position and rotation, now
            // measured from the head.
            camera.transform.SetParent(head, false);
            camera.gameObject.AddComponent<StereoController>();
            // GazeInputModule on the EventSystem is what lets the canvas buttons below receive
            // gaze input.
            Make("EventSystem", cardboard, typeof(EventSystem), typeof(GazeInputModule));

            Transform canvas = Make("Canvas", cardboard, typeof(RectTransform), typeof(Canvas), typeof(ShowFps)).transform;
            // httpload sits on the canvas object itself, so the SendMessage in the poster loop
            // reaches it there.
            httpload online = canvas.gameObject.AddComponent<httpload>();
            TogglePanle toggle = canvas.gameObject.AddComponent<TogglePanle>();
            online.infolabe = Text("Info", canvas);
            Make("Loading", canvas, typeof(Image), typeof(LoadingStartus));
            Make("Logo", canvas, typeof(GameObjectRotate));

            GameObject list = Make("localList", canvas);
            online.iconlist = new GameObject[8];
            for (int i = 0; i < 8; i++)
            {
                // Built inside the loop so each lambda captures its own string: for i = 2 the
                // third icon sends "DownurlTexture3". Capturing i instead would give every button
                // the loop's final value.
                string show = "DownurlTexture" + (i + 1);
                // SendMessage calls the method of that name on the canvas object's components.
                online.iconlist[i] = Hover(Button("Icon" + (i + 1), list.transform, () => online.SendMessage(show)));
                online.iconlist[i].AddComponent<Image>();
                Text("Title", online.iconlist[i].transform);
            }
            // The paging buttons share the list with the eight icons, so hiding the list hides
            // them too.
            Hover(Button("Addpage", list.transform, online.Addpage));
            Hover(Button("Minuspage", list.transform, online.Minuspage));

            GameObject detail = Make("Detail", canvas);
            online.texture = Add<Image>("Poster", detail.transform);
            online.text = Text("Synopsis", detail.transform);
            // playmove is written by name through Set, unlike the httpload fields assigned
            // directly.
            Set(online, "playmove", Hover(Button("Play", detail.transform, online.Playmove)));
            Button("Back", detail.transform, toggle.ReturnFrontLeve);
            // These two fields give httpload the panels it switches between; the detail panel is
            // hidden until then.
            online.movepanel = detail;
            online.movelistshow = list;
            detail.SetActive(false);

            GameObject videos = Make("LocalVideos", canvas);
            videolist local = videos.AddComponent<videolist>();
            // One Tip text is shared by all eight slots.
            Text tip = Text("Tip", videos.transform);
            local.textList = new GameObject[8];
            for (int i = 0; i < 8; i++)
            {
                GetFilename file = Add<GetFilename>("Video" + (i + 1), videos.transform);
                file.Tip = tip;
                file.gameObject.AddComponent<Image>();
                // The Button is added after Hover, onto the same object that carries the slot's
                // Image.
                Hover(file.gameObject).AddComponent<Button>().onClick.AddListener(file.GetTexturenameClick);
                Text("Name", file.transform);
                // textList follows the slot order, so index 0 is Video1.
                local.textList[i] = file.gameObject;
            }
            Button("Prev", videos.transform, local.PageReduceClick);
            Button("Next", videos.transform, local.PageAddClick);
            local.pic = BlankSprite("video_icon", 128, 128);
            // Set runs only when the environment names a folder.
            if (VideoFolder != null) Set(local, "path", VideoFolder);
            // The local panel starts hidden; only the Local tab shows it.
            videos.SetActive(false);

            Transform tabs = Make("Tabs", canvas).transform;
            Set(toggle, "local", Hover(Button("Local", tabs, toggle.OnValChangedLocal)));
            Set(toggle, "onlion", Hover(Button("Online", tabs, toggle.OnValChangedOnlion)));
            Set(toggle, "localPanel", videos);
            Set(toggle, "onlionPanel", list);
            Set(toggle, "DetailPanel", detail);

            // The message box lives under its own UIRoot, apart from the canvas and its
            // EventSystem.
            UIRoot root = Add<UIRoot>("UIRoot", null);
            MessageBox box = root.gameObject.AddComponent<MessageBox>();
            box.uiRoot = root;
            // Assigning onClick with = replaces any handler already on the listener; the clicked
            // object is forwarded to MessageBox by method name.
            UIEventListener.Get(Make("OneButton", root.transform)).onClick = go => box.SendMessage("OnOneClickHandler", go);
            UIEventListener.Get(Make("TwoButton", root.transform)).onClick = go => box.SendMessage("OnMoreClickHandler", go);
        }

        /// <summary>The hover clips that httpload, TogglePanle and videolist play on the object.</summary>
        static GameObject Hover(Component c) => Hover(c.gameObject);
        static GameObject Hover(GameObject go) { go.AddComponent<Animation>(); return go; }

        /// <summary>
        /// The player scene: a probe object and the double-click quit helper on its own UIRoot.
        /// </summary>
        static void BuildPlayer()
        {
            Add<SceneProbe>("Player", null);
            UIRoot root = Add<UIRoot>("UIRoot", null);
            ClickTwiceToQuitApp quit = root.gameObject.AddComponent<ClickTwiceToQuitApp>();
            quit.tipBgColor = Add<UISprite>("TipBg", root.transform);
            quit.tipTextColor = Add<UILabel>("Tip", quit.tipBgColor.transform);
            // The label is a child of the background, so hiding the background hides the whole
            // tip.
            quit.tipBgColor.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the prefab's root and its Box and Toast children, wiring the fields by name. Both
        /// children start inactive while the root stays active.
        /// </summary>
        static GameObject BuildMessageBoxPanel()
        {
            MessageBoxPanel panel = Add<MessageBoxPanel>("MessageBoxPanel", null);
            GameObject box = Make("Box", panel.transform), toast = Make("Toast", panel.transform);
            Set(panel, "m_Box", box);
            Set(panel, "m_Message", Add<UILabel>("Message", box.transform));
            Set(panel, "m_OkButton", Make("Ok", box.transform));
            Set(panel, "m_CancelButton", Make("Cancel", box.transform));
            Set(panel, "m_Toast", toast);
            Set(panel, "m_ToastLabel", Add<UILabel>("Label", toast.transform));
            box.SetActive(false);
            toast.SetActive(false);
            return panel.gameObject;
        }
    }
}
