// What the Unity scene "MainScenes" of the video app (part 002) would hold: AppStart; the GVR rig
// (Cardboard/GvrMain/Head with the main camera and the CustomReticle, Cardboard/EventSystem with the
// gaze input module); the video screen (VideoCtrl, ScreenCtrl, MediaPlayerCtrl); and UIRootManager
// with every panel at the path its code looks up (Left/Pin0, Center/Pin1, Right/Pin2, Special) and
// its serialized references. Scene "app" opens "MainScenes" (the player checks the scene's name).
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Examples.SceneKit;

namespace Examples
{
    public static class AppScenes
    {
        /// <summary>
        /// Both names must be registered before either scene loads. Loading "app" only loads
        /// MainScenes, so the scene is built by Build.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("MainScenes", Build);
            Host.RegisterScene("app", () => SceneManager.LoadScene("MainScenes"));
        }

        static void Build()
        {
            Add<AppStart>("AppStart", null);
            Add<GvrViewer>("GvrViewerMain", null);
            // The rig is built top-down. Cardboard holds the EventSystem with the gaze input
            // module, and Path creates GvrMain and Head in one call. The camera then goes under
            // Head, so the camera and its reticle follow the head.
            Transform cardboard = Make("Cardboard", null).transform;
            Make("EventSystem", cardboard, typeof(EventSystem), typeof(GazeInputModule));
            Transform head = Path(cardboard, "GvrMain/Head");
            head.gameObject.AddComponent<GvrHead>();
            GameObject camera = Make("Main Camera", head, typeof(Camera), typeof(StereoController));
            // The tag lets Camera.main return this camera.
            camera.tag = "MainCamera";
            // The reticle is a child of the camera. The same object goes to the video player and
            // the loading tips later, so all three use one reticle.
            GameObject reticle = Reticle(camera.transform);

            // The video screen: one mesh a screen type, all showing the player's texture.
            GameObject screen = Make("VideoScreen", null);
            ScreenCtrl screens = screen.AddComponent<ScreenCtrl>();
            // Each name is both the object's name and the ScreenCtrl field it fills, so renaming
            // one side breaks the link. All six meshes start inactive.
            foreach (string n in new[] { "ScreenIMAX", "Screen3DLeft", "Screen3DRight", "Screen360IMAX", "Screen360VRLeft", "Screen360VRRight" })
                Set(screens, n, Inactive(Make(n, screen.transform, typeof(MeshRenderer))));
            Set(screens, "_firstTexture", new Texture2D(64, 36) { name = "first_frame" });
            screen.AddComponent<MediaPlayerCtrl>();
            // VideoCtrl shares the object with MediaPlayerCtrl and ScreenCtrl. Set returns the
            // component it filled, so the result can be kept for the player panel.
            VideoCtrl video = Set(screen.AddComponent<VideoCtrl>(), "mScreenCtrl", screens);

            Transform root = Make("UIRootManager", null, typeof(GraphicRaycaster)).transform;
            Transform left = Path(root, "Left/Pin0"), center = Path(root, "Center/Pin1"), special = Path(root, "Special");

            Transform menu = Make("UIMainMenu", center).transform;
            UITopMenuManager top = Add<UITopMenuManager>("UITopMenu", menu);
            // Five top buttons, Top0 to Top4. Both leaves are named "name" and get a Text; the
            // gray and color levels are plain objects.
            top._topMenuButtonList = Items(top.transform, "Top", 5, false, "gray/name", "color/name");
            // Every top button becomes a highlighted, gazeable item on row 1 and also gets
            // ChangeOrderWithChild.
            foreach (Transform b in top._topMenuButtonList) Highlight(b.gameObject, 1).AddComponent<ChangeOrderWithChild>();
            UICategoryResourceList resources = Paged<UICategoryResourceList>("UICategoryResourceList", menu);
            // Eight slots, Res0 to Res7, match the eight-item normal page. Each has a RawImage, a
            // Text at offset/name and a plain offset/bg: the three things LoadItemProcess looks
            // up.
            Set(resources, "_itemList", Items(resources.transform, "Res", 8, true, "offset/name", "offset/bg"));
            // Starts inactive, so the list ignores page notifications until something shows it.
            resources.gameObject.SetActive(false);
            // Added after the top menu and resource list it refers to already exist.
            // _pullScreenTarget is the video screen's transform.
            Set(menu.gameObject.AddComponent<UIMainMenu>(), "_topMenu", top, "_resourceList", resources, "_pullScreenTarget", screen.transform);

            UIBrandList brands = Paged<UIBrandList>("UIBrandList", left);
            Set(brands, "_brandList", Items(brands.transform, "Brand", 6, true, "offset/select_flag", "offset/bg"));
            UIColumnList columns = Paged<UIColumnList>("UIColumnList", left);
            // Column slots have no RawImage of their own: the picture is a RawImage on the Icon
            // child and the label a Text on the Text child.
            Set(columns, "_itemList", Items(columns.transform, "Column", 9, false, "select_flag", "Icon", "Text"));
            UIFavoriteList favourites = Paged<UIFavoriteList>("UIFavoriteList", Path(root, "Right/Pin2"));
            Set(favourites, "_itemList", Items(favourites.transform, "Fav", 6, false, "offset/play", "offset/select_flag", "offset/del", "offset/name", "offset/line"));
            // includeInactive is true, so the search reaches every slot. Each offset/play leaf of
            // the six favourite slots becomes gazeable on row 2.
            foreach (Transform play in favourites.transform.GetComponentsInChildren<Transform>(true).Where(t => t.name == "play")) Interactive(play.gameObject, 2);

            UIPlayRecommend recommend = Add<UIPlayRecommend>("UIPlayRecommend", left);
            Set(recommend, "_recommendItemList", Items(recommend.transform, "Rec", 8, true, "offset/play", "offset/collect", "offset/name", "offset/TextBG", "offset/select_flag", "offset/bg"));
            // The three marks sit under an inactive holder, so they are not drawn where they are
            // built.
            Transform marks = Inactive(Make("collect_marks", recommend.transform)).transform;
            recommend._collect_yes = Mark("collect_yes", marks);
            recommend._collect_no = Mark("collect_no", marks);
            recommend._collect_light = Mark("collect_light", marks);
            // The four list panels are hidden only after all their references are filled.
            foreach (Behaviour b in new Behaviour[] { brands, columns, favourites, recommend }) b.gameObject.SetActive(false);

            // The player panel goes under the centre pin with the screen's VideoCtrl and the
            // shared reticle; the hand controls go under Special.
            Player(center, video, reticle);
            HandPlay(special);

            UILoadingTipManager tips = Add<UILoadingTipManager>("UILoadingTipManager", special);
            tips._targetCustomReticle = reticle;
            tips.ready321Parent = Inactive(Make("ready321", tips.transform));
            tips.readyPlayParent = Inactive(Make("ready_play", tips.transform));
            tips.normalTipParent = Inactive(Make("normal_tip", tips.transform));
            Set(tips, "_ready321Tip", new[] { Text("left", tips.ready321Parent.transform), Text("right", tips.ready321Parent.transform) },
                "_normalTip", Text("tip", tips.normalTipParent.transform));

            UIStateSelectManager state = Add<UIStateSelectManager>("UIStateSelectManager", special);
            state._offset = Make("offset", state.transform);
            // The state selector has its own camera, separate from the head camera.
            state._stateCamera = Add<Camera>("StateCamera", state.transform);
            state.hand_obj = Make("hand", state._offset.transform);
            state.hand_head_flag = Make("hand_head_flag", state.hand_obj.transform);
            state.hand_back_button = Make("hand_back_button", state.hand_obj.transform);
            state.head_obj = Make("head", state._offset.transform);
            // Of the state selector's objects, only head_hand_flag is gazeable, on row 3.
            state.head_hand_flag = Interactive(Make("head_hand_flag", state.head_obj.transform), 3);
            state.head_back_button = Make("head_back_button", state.head_obj.transform);
        }

        static GameObject Reticle(Transform camera)
        {
            GameObject go = Make("CustomReticle", camera, typeof(Canvas));
            Transform tipsBase = Make("tips", go.transform, typeof(CanvasGroup)).transform;
            // InteractiveTips gets the CanvasGroup holder and the Text inside it.
            InteractiveTips tips = Set(go.AddComponent<InteractiveTips>(), "mTipsBase", tipsBase, "mText", Text("text", tipsBase));
            Image gaze = Add<Image>("gaze", go.transform);
            gaze.sprite = BlankSprite("reticle", 32, 32);
            // Every reference CustomReticle gets is a direct child of the reticle object.
            Set(go.AddComponent<CustomReticle>(), "mGazeImage", gaze, "mProgressBG", Add<Image>("progress_bg", go.transform),
                "mProgressImage", Add<Image>("progress", go.transform), "mGazeAnim", Add<Animator>("anim", go.transform), "mTips", tips);
            return go;
        }

        static void Player(Transform parent, VideoCtrl video, GameObject reticle)
        {
            UIVideoPlayer p = Add<UIVideoPlayer>("UIVideoPlayer", parent);
            Transform t = p.transform;
            p._currentVideoCtrl = video;
            p._itemNormal = Make("normal", t);
            p._downParent = Make("down", p._itemNormal.transform);
            Transform down = p._downParent.transform;
            // The play/pause button is gazeable on row 2. Its play and pause children are plain
            // objects created by Path.
            GameObject button = Interactive(Make("video", down), 2);
            Path(button.transform, "play"); Path(button.transform, "pause");
            // The lock button is highlighted on row 4 and also gets ChangeOrderWithMaterial.
            GameObject lockButton = Highlight(Make("lock", down), 4);
            lockButton.AddComponent<ChangeOrderWithMaterial>();
            Path(lockButton.transform, "lock"); Path(lockButton.transform, "unlock");
            Transform bar = Make("progress", down, typeof(RectTransform)).transform;
            p._soundParent = Make("sound", t);
            // After its first call, Path finds the existing items object, so all ten step images
            // share one parent. The ColorProgressAble on the next line is added to that same
            // object.
            Image[] steps = Enumerable.Range(0, 10).Select(i => Add<Image>("step" + i, Path(p._soundParent.transform, "offset/items"))).ToArray();
            Set(Path(p._soundParent.transform, "offset/items").gameObject.AddComponent<ColorProgressAble>(), "m_Images", steps, "m_HighLight", Color.green);
            p._pull_screen_button = Make("pull_screen", p._itemNormal.transform);
            p._show_screen_button = Make("show_screen", p._itemNormal.transform);
            foreach (GameObject b in new[] { p._pull_screen_button, p._show_screen_button }) { Path(b.transform, "close"); Path(b.transform, "open"); }
            p._lock_forward_button = Make("lock_forward", p._itemNormal.transform);
            p._back_button = Interactive(Make("back", p._itemNormal.transform), 1);
            p._goodTip = Make("good_tip", t);
            Text("text", p._goodTip.transform, "Loading...");
            p._item360 = Make("360", t);
            p.superDown = Make("super_down", t);
            p.superLeft = Make("super_left", t);
            p.superRight = Make("super_right", t);
            // Every remaining player field is filled by name. The time text, the bar and the sound
            // and brightness buttons sit under down; the 360 versions sit under 360.
            Set(p, "_button_video", button, "_button_lock", lockButton, "_time_info", Text("time", down),
                "_button_sound_add", Make("sound_add", down), "_button_sound_reduce", Make("sound_reduce", down),
                "_button_bright_add", Make("bright_add", down), "_button_bright_reduce", Make("bright_reduce", down),
                "_sound_logo", Make("sound_logo", p._soundParent.transform), "_bright_logo", Make("bright_logo", p._soundParent.transform),
                "_progressObj", bar.gameObject, "_progressBar", Make("bar", bar, typeof(RectTransform)).transform,
                "_button_sound_add360", Make("sound_add360", p._item360.transform), "_button_sound_reduce360", Make("sound_reduce360", p._item360.transform),
                "_back_button360", Make("back360", p._item360.transform), "_videoScreenBox", Make("screen_box", t),
                "_downMenuBox", Make("down_box", p._itemNormal.transform), "_customReticle", reticle);
            p.gameObject.SetActive(false);
        }

        static void HandPlay(Transform parent)
        {
            UIHandPlayManager h = Add<UIHandPlayManager>("UIHandPlayManager", parent);
            Transform t = h.transform;
            // All hand-play controls are plain objects under top or down, except the time label
            // and the slider, which get UILabel and UISlider; the panel starts hidden.
            h._large_bg = Make("large_bg", t);
            h._downBlack = Make("down_black", t);
            h._topItem = Make("top", t);
            h._downItem = Make("down", t);
            h._button_head_control = Make("head_control", h._topItem.transform);
            h._button_back = Make("back", h._topItem.transform);
            h._button_play = Make("play", h._downItem.transform);
            h._button_pause = Make("pause", h._downItem.transform);
            h._button_lock = Make("lock", h._downItem.transform);
            h._button_unlock = Make("unlock", h._downItem.transform);
            h._time_info = Add<UILabel>("time", h._downItem.transform);
            h._slider = Add<UISlider>("slider", h._downItem.transform);
            h.gameObject.SetActive(false);
        }

        /// <summary>A panel with its page arrows and "n/m" tip (pageParent, Left_Arrow, Right_Arrow, _page_num_tip).</summary>
        static T Paged<T>(string name, Transform parent) where T : MonoBehaviour
        {
            // The page holder is a child of the panel. Its left and right arrows are gazeable on
            // row 1, and the page tip is a Text named num.
            T panel = Add<T>(name, parent);
            GameObject page = Make("page", panel.transform);
            return Set(panel, "pageParent", page, "Left_Arrow", Interactive(Make("left", page.transform), 1),
                "Right_Arrow", Interactive(Make("right", page.transform), 1), "_page_num_tip", Text("num", page.transform));
        }

        /// <summary>Slots named prefix + index (the code reads the index from the name's end), with
        /// the children their panel looks up: "name"/"Text" hold a Text, "Icon" a RawImage, "collect" an Image.</summary>
        static Transform[] Items(Transform parent, string prefix, int count, bool rawImage, params string[] children)
        {
            var items = new Transform[count];
            for (int i = 0; i < count; i++)
            {
                // Each slot gets a RectTransform, plus a RawImage when rawImage is true, for
                // panels that load pictures into the slot itself.
                items[i] = Make(prefix + i, parent, typeof(RectTransform)).transform;
                if (rawImage) items[i].gameObject.AddComponent<RawImage>();
                foreach (string c in children)
                {
                    // Only the last name of each path is checked. Path reuses shared levels such
                    // as offset, so offset/name and offset/bg end up under one offset.
                    GameObject leaf = Path(items[i], c).gameObject;
                    if (leaf.name == "name" || leaf.name == "Text") leaf.AddComponent<Text>();
                    else if (leaf.name == "Icon") leaf.AddComponent<RawImage>();
                    else if (leaf.name == "collect") leaf.AddComponent<Image>();
                }
            }
            return items;
        }

        static Image Mark(string name, Transform parent)
        {
            Image image = Add<Image>(name, parent);
            image.sprite = BlankSprite(name, 32, 32);
            return image;
        }

        /// <summary>An item that the reticle fills on, with its Interactive table row.</summary>
        static GameObject Interactive(GameObject go, int id)
        {
            // Returns the same object so calls can nest, as Highlight does.
            go.AddComponent<InteractiveGo>().SetMid(id);
            return go;
        }

        /// <summary>A hover-highlighted item (its image recolours); clickable once the highlight has moved it.</summary>
        static GameObject Highlight(GameObject go, int id)
        {
            // The highlight turns a new Image on the item yellow; Highlight then makes the item
            // gazeable on the given row.
            Set(go.AddComponent<UIHighLight>(), "m_ChangeColorList", new Graphic[] { go.AddComponent<Image>() }, "m_HighLightList", new[] { Color.yellow });
            return Interactive(go, id);
        }

        static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>Finds or makes each object of a path of names below the parent.</summary>
        static Transform Path(Transform parent, string path)
        {
            // Find matches direct children only, so each level is looked up in turn. A name
            // already present is reused, so calling Path twice with the same path returns the same
            // object.
            foreach (string n in path.Split('/')) parent = parent.Find(n) ?? Make(n, parent).transform;
            return parent;
        }
    }
}
