/*
 * Drives the video app end to end through the test host. Each test resets state with StartApp,
 * which runs Program.Setup, can hand a launch request to the player bridge, loads the "app" scene
 * and waits a second. Tests then send host commands (click, enter, exit, tilt, key, down, up) to
 * hierarchy paths built from the path constants and step simulated time. They assert on UI text,
 * texture names, active flags, VideoCtrl state and the server hits made after a saved count. Paths
 * must match the scene hierarchy exactly, so renaming a UI object means updating the constants
 * here.
 */
using System.Linq;
using Examples;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestHost;

namespace ProgressBar.Tests
{
    /// <summary>The video app from AppStart in scene "app" (jobs V1 to V14).</summary>
    public class AppTests
    {
        /// <summary>
        /// Each path ends with a slash so a child name can be appended directly: Res +
        /// "Res2/offset/name" gives
        /// "UIRootManager/Center/Pin1/UIMainMenu/UICategoryResourceList/Res2/offset/name". Down
        /// builds on Player, and Hand and State build on Special, so moving a parent object means
        /// changing only its base constant.
        /// </summary>
        internal const string Root = "UIRootManager/", Menu = Root + "Center/Pin1/UIMainMenu/", Res = Menu + "UICategoryResourceList/",
            Brands = Root + "Left/Pin0/UIBrandList/", Columns = Root + "Left/Pin0/UIColumnList/", Recommend = Root + "Left/Pin0/UIPlayRecommend/",
            Favs = Root + "Right/Pin2/UIFavoriteList/", Player = Root + "Center/Pin1/UIVideoPlayer/", Down = Player + "normal/down/",
            Special = Root + "Special/", Hand = Special + "UIHandPlayManager/", State = Special + "UIStateSelectManager/offset/";

        /// <summary>Starts "app" with an optional open request (the intent's JSON) and runs a second.</summary>
        internal static int StartApp(string request = null)
        {
            // The count is read before Setup and the scene load, so HitsSince(returned value)
            // includes every request made while the scene starts up.
            int hits = Server.Hits.Count;
            Program.Setup();
            // The request is set before the scene loads so it is in place when the scene starts;
            // with null nothing is set and the app opens on its menu, as the first V1 test
            // expects.
            if (request != null) com.unity3d.player.UnityPlayer.SetLaunchRequest(request);
            Host.LoadScene("app");
            // The one simulated second lets the startup category and resource requests land,
            // because callers assert on them with no further wait.
            Host.Wait(1f);
            return hits;
        }

        /// <summary>
        /// Builds the launch JSON by concatenation: Request(101121, 1, 5) gives
        /// {"type":1,"isDebugNet":1,"videoInfo":{"id":101121,"title":"x","video_format":1,"record_time":5}}.
        /// The V1 theory shows that isDebugNet 1 sends getplayinfo to the host prefixed "dev.", and
        /// that record_time 5 starts playback between 5 and 6 seconds.
        /// </summary>
        internal static string Request(int id, int debug = 0, int record = 0) =>
            "{\"type\":1,\"isDebugNet\":" + debug + ",\"videoInfo\":{\"id\":" + id + ",\"title\":\"x\",\"video_format\":1,\"record_time\":" + record + "}}";

        /// <summary>
        /// These helpers look up their object by path on every call, so they always see the current
        /// hierarchy. Shown and Image return the texture name, which the tests compare with video
        /// and category ids, or null when no texture is set.
        /// </summary>
        internal static VideoCtrl Video => At("VideoScreen").GetComponent<VideoCtrl>();
        internal static string Shown(string screen) => At("VideoScreen/" + screen).GetComponent<MeshRenderer>().material.mainTexture?.name;
        internal static string Image(string path) => At(path).GetComponent<RawImage>().texture?.name;
        /// <summary>
        /// Uses activeInHierarchy, so an object counts as off when any parent is inactive; tests
        /// that need the object's own flag use activeSelf instead.
        /// </summary>
        internal static bool On(string path) => At(path).activeInHierarchy;

        /// <summary>Clicks a resource of the list and waits until the player shows its time.</summary>
        internal static void Play(string item)
        {
            // The click alone does not start playback at once, so this waits up to five simulated
            // seconds for IsPlaying and fails the test if it never turns true.
            Host.Command("click " + Res + item);
            Assert.True(Host.WaitUntil(() => Video.IsPlaying, 5));
        }

        [Fact]
        public void V1_WithoutRequestTheRecommendMenuShowsBrandsAndTheFirstBrandsVideos()
        {
            // With no request the recommend menu opens: the category list SY01 at six per page,
            // then the resources of the first category, id 11.
            int hits = StartApp();
            Assert.True(ActiveScene("MainScenes"));
            string api = "GET api.videoservice.example/vrworldapi/api/v1/content/";
            Assert.Contains(api + "getcategorylist?menu_code=SY01&per_page=6&page=1", HitsSince(hits));
            Assert.Contains(api + "getcategoryresourcelist?category_id=11&per_page=6&page=1", HitsSince(hits));
            Assert.Equal("1/2", TextAt(Brands + "page/num"));
            // Only the first and last of the six brand tiles are checked; "1/2" shows that more
            // categories exist than fit on page one.
            Assert.Equal(new[] { "11", "16" }, new[] { Image(Brands + "Brand0"), Image(Brands + "Brand5") });
            // Names are cut to fit, with two dots appended; the same title is cut to different
            // lengths here, in favourites (V6) and in the recommend list (V7).
            Assert.Equal("The Secr..", TextAt(Res + "Res2/offset/name"));
            Assert.False(On(Player));
        }

        [Theory]
        [InlineData(1, "dev.")]
        public void V1_ARequestPlaysItsVideoAtOnceFromItsRecordTimeOnTheChosenHost(int debug, string host)
        {
            int hits = StartApp(Request(101121, debug, 5));
            Assert.True(Host.WaitUntil(() => Video.IsPlaying, 5));
            // The extra tenth of a second gives the screen time to take its texture after
            // IsPlaying turns true.
            Host.Wait(0.1f);
            Assert.Contains("GET " + host + "api.videoservice.example/vrworldapi/api/v1/content/getplayinfo?id=101121", HitsSince(hits));
            Assert.Equal("101121", Shown("ScreenIMAX"));
            Assert.InRange(Video.PlayTime, 5, 6);
            // A launch request skips the menu, so the top menu and brand list stay hidden.
            Assert.False(On(Menu + "UITopMenu"));
            Assert.False(On(Brands));
        }

        [Fact]
        public void V2_TopMenuNamesItsButtonsHidesTheExtraAndShowsTheChosenState()
        {
            int hits = StartApp();
            // Four top buttons carry names and the fifth slot, Top4, is left inactive; each button
            // has gray and color children, and only the chosen one shows color.
            Assert.Equal(new[] { "推荐", "IMAX", "VR", "3D" }, Enumerable.Range(0, 4).Select(i => TextAt(Menu + "UITopMenu/Top" + i + "/gray/name")));
            Assert.False(At(Menu + "UITopMenu/Top4").activeSelf);
            Assert.True(On(Menu + "UITopMenu/Top0/color"));
            Host.Command("click " + Menu + "UITopMenu/Top1");
            Host.Wait(0.5f);
            Assert.True(On(Menu + "UITopMenu/Top1/color") && On(Menu + "UITopMenu/Top0/gray"));
            Assert.True(On(Columns) && !On(Brands));
            // Choosing IMAX swaps the brand list for the column list and asks for nine categories
            // per page instead of six.
            Assert.Contains(HitsSince(hits), h => h.EndsWith("getcategorylist?menu_code=IMAX01&per_page=9&page=1"));
        }

        [Fact]
        public void V3_BrandListPagesRaisesAHoveredTileAndLoadsTheClickedCategory()
        {
            int hits = StartApp();
            // Going to IMAX and back reloads the recommend menu, so the brand paging below is
            // tested after a return, not only after the first load.
            Host.Command("click " + Menu + "UITopMenu/Top1");
            Host.Command("click " + Menu + "UITopMenu/Top0");
            Host.Wait(0.5f);
            Host.Command("click " + Brands + "page/right");
            Host.Wait(0.5f);
            Assert.Equal("2/2", TextAt(Brands + "page/num"));
            // The logged line checked here must not appear when the move to page two succeeds.
            Assert.DoesNotContain("已经到最后一页！", Host.LogLines);
            Assert.Equal("18", Image(Brands + "Brand1"));
            // Page two shows picture 18 on Brand1, and Brand2 has click_able 0 in its interact
            // row, so the reticle will not act on it.
            Assert.Equal(0, At(Brands + "Brand2").GetComponent<InteractiveGo>().GetInteractRow().click_able);
            Host.Command("click " + Brands + "page/left");
            Host.Wait(0.5f);
            Assert.Equal("1/2", TextAt(Brands + "page/num"));
            // Hovering raises the tile 0.2 toward the viewer on z and shows its select flag;
            // clicking it loads category 12 at eight resources per page, not the six used at
            // startup.
            Host.Command("enter " + Brands + "Brand1");
            Host.Wait(0.3f);
            Assert.Equal(-0.2f, At(Brands + "Brand1").transform.localPosition.z, 3);
            Assert.True(On(Brands + "Brand1/offset/select_flag"));
            Host.Command("click " + Brands + "Brand1");
            Host.Wait(0.5f);
            Assert.Contains(HitsSince(hits), h => h.EndsWith("getcategoryresourcelist?category_id=12&per_page=8&page=1"));
            Assert.Equal("103001", Image(Res + "Res0"));
            Assert.Equal("1/2", TextAt(Res + "page/num"));
        }

        [Fact]
        public void V4_ColumnListShowsNineAPageAndLoadsItsFirstColumnsVideos()
        {
            StartApp();
            // Hits are counted after startup so that only the requests caused by the column clicks
            // are compared.
            int hits = Server.Hits.Count;
            Host.Command("click " + Menu + "UITopMenu/Top1");
            Host.Wait(0.5f);
            Assert.Equal("1/2", TextAt(Columns + "page/num"));
            // Column8 is filled, so page one holds nine columns; page two shows Column1 but not
            // Column2.
            Assert.Equal("Classic Cinema", TextAt(Columns + "Column8/Text"));
            Host.Command("click " + Columns + "page/right");
            Host.Wait(0.5f);
            Assert.Equal("2/2", TextAt(Columns + "page/num"));
            Assert.True(On(Columns + "Column1") && !On(Columns + "Column2"));
            // Resources are requested for category 21 when IMAX opens and for 30 after paging. The
            // id is cut from the query by splitting on '=' and then '&':
            // "...category_id=21&per_page=..." gives "21".
            Assert.Equal(new[] { "21", "30" }, HitsSince(hits).Where(h => h.Contains("getcategoryresourcelist")).Select(h => h.Split('=')[1].Split('&')[0]));
        }

        [Fact]
        public void V5_ResourceListPagesAndTheClickedVideoPlays()
        {
            StartApp();
            Host.Command("click " + Res + "page/right");
            Host.Wait(0.5f);
            Assert.Equal("2/2", TextAt(Res + "page/num"));
            // Page two of the resource list starts with 101126; playing it puts it on the IMAX
            // screen and hides the list behind the player.
            Assert.Equal("101126", Image(Res + "Res0"));
            Play("Res0");
            Assert.Equal("101126", Shown("ScreenIMAX"));
            Assert.True(On(Player) && !On(Res));
        }

        [Fact]
        public void V6_FavouritesAddedFromRecommendPagePlayDeleteAndLastIntoTheNextRun()
        {
            Program.Setup();
            // Favourites persist in PlayerPrefs under this key, so the key is cleared to start
            // empty; the end of the test relies on the same store surviving the second StartApp.
            PlayerPrefs.DeleteKey("RMSFavoriteInfos");
            StartApp();
            Play("Res1");
            Host.Wait(0.5f);
            // A recommend tile's collect button only works while the tile is hovered, so each
            // click is preceded by enter; the list then fills two pages, and page two holds Fav0
            // and Fav1.
            for (int i = 0; i < 7; i++)
            {
                Host.Command("enter " + Recommend + "Rec" + i);
                Host.Command("click " + Recommend + "Rec" + i + "/offset/collect");
            }
            Host.Command("enter " + Recommend + "Rec7");
            Host.Command("click " + Recommend + "Rec7/offset/play");
            Assert.True(Host.WaitUntil(() => Shown("ScreenIMAX") == "101122", 5));
            Assert.Equal("1/2", TextAt(Favs + "page/num"));
            Assert.Equal("The Secre..", TextAt(Favs + "Fav0/offset/name"));
            Host.Command("click " + Favs + "page/right");
            Assert.Equal("2/2", TextAt(Favs + "page/num"));
            Assert.True(On(Favs + "Fav1") && !On(Favs + "Fav2"));
            Host.Command("enter " + Favs + "Fav0");
            // After one delete, page two keeps only Fav0; deleting it as well empties page two,
            // and the list falls back to page one, where Fav5 is the sixth entry.
            Host.Command("click " + Favs + "Fav0/offset/del");
            Assert.True(On(Favs + "Fav0") && !On(Favs + "Fav1"));
            // The exit and re-enter start a new hover on the Fav0 now shown before its delete
            // button is clicked again.
            Host.Command("exit " + Favs + "Fav0");
            Host.Command("enter " + Favs + "Fav0");
            Host.Command("click " + Favs + "Fav0/offset/del");
            Assert.True(On(Favs + "Fav5"));
            Host.Command("enter " + Favs + "Fav5");
            Host.Command("click " + Favs + "Fav5/offset/play");
            // This favourite is a 3D video, so it shows on the left 3D screen rather than the IMAX
            // one.
            Assert.True(Host.WaitUntil(() => Shown("Screen3DLeft") == "102001", 5));

            StartApp();
            // The new start reads favourites back from PlayerPrefs and finds the six that were
            // left after the two deletions.
            Assert.Equal(6, FavoriteRmsManager.Instance.GetRmsFavoriteInfos().rmsdata.Count);
        }

        [Fact]
        public void V7_PlayRecommendShowsEightWithShortTitlesAndCollectMarksThatFollowTheStore()
        {
            Program.Setup();
            PlayerPrefs.DeleteKey("RMSFavoriteInfos");
            int hits = StartApp();
            Play("Res0");
            Host.Wait(0.5f);
            // The recommend list is requested with code SP01 at eight per page; its last tile
            // shows 101122.
            Assert.Contains(HitsSince(hits), h => h.EndsWith("getrecommendlist?code=SP01&per_page=8&page=1"));
            Assert.Equal("101122", Image(Recommend + "Rec7"));
            Host.Command("enter " + Recommend + "Rec7");
            // The recommend list cuts the title shorter than the resource and favourite lists do.
            Assert.Equal("The Se..", TextAt(Recommend + "Rec7/offset/name"));
            Host.Command("click " + Recommend + "Rec7/offset/collect");
            Host.Wait(0.5f);
            Assert.Equal("collect_yes", At(Recommend + "Rec7/offset/collect").GetComponent<Image>().sprite.name);
            Host.Command("enter " + Favs + "Fav0");
            Host.Command("click " + Favs + "Fav0/offset/del");
            // The collect mark follows the store in both directions: deleting the video from
            // favourites turns the recommend tile back to collect_no.
            Assert.Equal("collect_no", At(Recommend + "Rec7/offset/collect").GetComponent<Image>().sprite.name);

            Host.Command("click " + Player + "normal/back");
            hits = Server.Hits.Count;
            Play("Res1");
            Host.Wait(0.5f);
            Assert.Equal("101122", Image(Recommend + "Rec7"));
            // After going back and playing another video, the recommend tile still shows 101122
            // and no picture is fetched again.
            Assert.DoesNotContain(HitsSince(hits), h => h.Contains("/pic/"));
        }

        [Fact]
        public void V8_PlayerShowsTimeAndProgressPausesStepsVolumeLocksPullsAndGoesBack()
        {
            StartApp();
            Play("Res1");
            Host.Command("enter " + Player + "normal/down_box");
            // The control bar only shows while its box is hovered. This video is eight seconds
            // long, so at 00:02 the bar is a quarter of the track, and a width of 25 implies a
            // track 100 wide.
            Assert.True(Host.WaitUntil(() => TextAt(Down + "time") == "00:02 / 00:08", 4));
            Assert.Equal(25f, ((RectTransform)At(Down + "progress/bar").transform).sizeDelta.x, 0);
            // Clicking video toggles pause: after two paused seconds the time still reads 00:02
            // and the play icon shows; a second click resumes and shows pause.
            Host.Command("click " + Down + "video");
            Host.Wait(2f);
            Assert.Equal("00:02 / 00:08", TextAt(Down + "time"));
            Assert.True(On(Down + "video/play") && !Video.IsPlaying);
            Host.Command("click " + Down + "video");
            Assert.True(Video.IsPlaying && On(Down + "video/pause"));

            float volume = Video.SoundVolume, bright = Video.BrightValue;
            // Hovering a reduce button lowers its value by 0.1 for each full second of hover: 2.05
            // s on sound_reduce lowers volume by 0.2, and 1.05 s on bright_reduce lowers
            // brightness by 0.1.
            Host.Command("enter " + Down + "sound_reduce");
            Host.Wait(2.05f);
            Host.Command("enter " + Down + "bright_reduce");
            Host.Wait(1.05f);
            Assert.Equal(volume - 0.2f, Video.SoundVolume, 3);
            Assert.Equal(bright - 0.1f, Video.BrightValue, 3);
            Assert.True(On(Player + "sound/bright_logo"));
            Host.Command("exit " + Down + "bright_reduce");
            // Entering and then leaving the box hides the control bar again.
            Host.Command("enter " + Player + "normal/down_box");
            Host.Command("exit " + Player + "normal/down_box");
            Assert.False(On(Down));

            Host.Command("enter " + Player + "normal/down_box");
            Host.Command("enter " + Down + "lock");
            // Hovering lock swaps its material to UIOrderNear.
            Assert.Equal("UIOrderNear", At(Down + "lock").GetComponent<Image>().material?.name);
            // Locking moves the head 3 along z and stops rotation tracking; tilting to 0.8 and
            // back unlocks it, returning z to 0, restoring tracking and showing the unlock icon.
            Host.Command("click " + Down + "lock");
            Host.Wait(0.1f);
            Transform head = At("Cardboard/GvrMain/Head").transform;
            Assert.Equal(3f, head.localPosition.z);
            Assert.False(head.GetComponent<GvrHead>().trackRotation);
            Host.Command("tilt 0.8");
            Host.Wait(0.2f);
            Host.Command("tilt 0");
            Assert.Equal(0f, head.localPosition.z);
            Assert.True(head.GetComponent<GvrHead>().trackRotation && On(Down + "lock/unlock"));

            // pull_screen moves the screen to z -1 over about a second and shows its close icon.
            Host.Command("click " + Player + "normal/pull_screen");
            Host.Wait(1.1f);
            Assert.Equal(-1f, At("VideoScreen").transform.localPosition.z, 3);
            Assert.True(On(Player + "normal/pull_screen/close"));

            // The native side's play address for the video shown.
            NotificationCenter.GetInstance().PostNotification("PlayUpIosVideo", "http://media.videoservice.example/101125.mp4");
            // The posted address names video 101125, and the IMAX screen switches to it.
            Assert.True(Host.WaitUntil(() => Shown("ScreenIMAX") == "101125", 5));

            Host.Command("click " + Player + "normal/back");
            // Back leaves the player and returns to the menu with the brand list.
            Assert.True(On(Brands) && !On(Player));
        }

        [Theory]
        [InlineData(102001, "Screen3DRight", true)]
        [InlineData(103001, "Screen360IMAX", false)]
        public void V8_LayoutFollowsTheFormat(int id, string screen, bool flat)
        {
            // The video's format picks the screen and layout: 102001 plays on the right 3D screen
            // with the recommend list and pull_screen, and 103001 plays on the 360 screen with
            // show_screen and no recommend list.
            StartApp(Request(id));
            Assert.True(Host.WaitUntil(() => Video.IsPlaying, 5));
            Assert.Equal(id.ToString(), Shown(screen));
            Assert.Equal(flat, On(Recommend));
            Assert.Equal(flat, On(Player + "normal/pull_screen"));
            Assert.Equal(!flat, On(Player + "normal/show_screen"));
        }

        [Fact]
        public void V9_HandOverlayPausesSeeksLocksAndHandsBackToHeadControl()
        {
            StartApp();
            Play("Res0");
            Host.Command("click " + State + "head/head_hand_flag");
            // Hand control turns VR mode off and shows the hand overlay, whose UILabel shows this
            // video's twenty-second length.
            Assert.Equal(ControlState.HAND, StateManager.GetInstance().GetCurrentControlState());
            Assert.False(GvrViewer.Instance.VRModeEnabled);
            Assert.True(Host.WaitUntil(() => At(Hand + "down/time").GetComponent<UILabel>().text == "00:02 / 00:20", 4));
            Host.Command("click " + Hand + "down/pause");
            Assert.False(Video.IsPlaying);
            // Pausing from the overlay also switches the normal bar's icon, which is checked with
            // activeSelf because that bar is hidden.
            Assert.True(On(Hand + "down/play") && At(Down + "video/play").activeSelf);
            Host.Command("click " + Hand + "down/play");
            // Setting the slider's value is not enough; the seek follows the down and up pair, and
            // 0.5 of 20 seconds gives PlayTime 10.
            At(Hand + "down/slider").GetComponent<UISlider>().value = 0.5f;
            Host.Command("down " + Hand + "down/slider");
            Host.Command("up " + Hand + "down/slider");
            Assert.Equal(10, Video.PlayTime);
            // unlock in the overlay stops head rotation tracking and top/back restores it;
            // head_control then leaves hand mode, hides the overlay and turns VR mode back on.
            Host.Command("click " + Hand + "down/unlock");
            Assert.False(At("Cardboard/GvrMain/Head").GetComponent<GvrHead>().trackRotation);
            Host.Command("click " + Hand + "top/back");
            Assert.True(At("Cardboard/GvrMain/Head").GetComponent<GvrHead>().trackRotation);
            Host.Command("click " + Hand + "top/head_control");
            Assert.Equal(ControlState.HEAD, StateManager.GetInstance().GetCurrentControlState());
            Assert.False(On(Hand));
            Assert.True(GvrViewer.Instance.VRModeEnabled);
        }

        [Fact]
        public void V10_LoadingTipsCountDownShowTimedTipsAndHide()
        {
            StartApp();
            UILoadingTipManager tips = UILoadingTipManager.Instance;
            // READ_321 counts down across two labels, turning off the UI raycaster and the reticle
            // while it shows; after two seconds the right label holds the one-second text.
            tips.Show(TipType.READ_321);
            Assert.Equal("3秒后矫正视角！", TextAt(Special + "UILoadingTipManager/ready321/left"));
            Assert.False(At(Root).GetComponent<GraphicRaycaster>().enabled || On("Cardboard/GvrMain/Head/Main Camera/CustomReticle"));
            Host.Wait(2f);
            Assert.Equal("1秒后矫正视角！", TextAt(Special + "UILoadingTipManager/ready321/right"));
            // READ_PLAY replaces the countdown panel.
            tips.Show(TipType.READ_PLAY);
            Assert.True(On(Special + "UILoadingTipManager/ready_play") && !On(Special + "UILoadingTipManager/ready321"));
            // A timed tip hides once its time is up.
            tips.ShowNormalTip("tip", 1f);
            Assert.Equal("tip", TextAt(Special + "UILoadingTipManager/normal_tip/tip"));
            Host.Wait(1.1f);
            Assert.False(On(Special + "UILoadingTipManager/normal_tip"));
            tips.ShowNormalTip("timed", 1f);
            Host.Wait(0.5f);
            // A newer untimed tip replaces the timed one and stays past the old one's end (checked
            // at 1.1 s), so a new tip cancels the earlier timer.
            tips.ShowNormalTip("untimed");
            Host.Wait(0.6f);
            Assert.True(On(Special + "UILoadingTipManager/normal_tip"));
            // HIDE_ALL turns the raycaster and the reticle back on.
            tips.Show(TipType.HIDE_ALL);
            Assert.True(At(Root).GetComponent<GraphicRaycaster>().enabled && On("Cardboard/GvrMain/Head/Main Camera/CustomReticle"));
        }

        [Fact]
        public void V11_ControlModeSwitchesHandAndHeadAndExitClosesUnity()
        {
            StartApp();
            Assert.True(On(State + "head") && !On(State + "hand"));
            Host.Command("click " + State + "head/head_hand_flag");
            Assert.Equal(ControlState.HAND, StateManager.GetInstance().GetCurrentControlState());
            Assert.True(On(State + "hand") && !GvrViewer.Instance.VRModeEnabled);
            Host.Command("click " + State + "hand/hand_head_flag");
            Assert.Equal(ControlState.HEAD, StateManager.GetInstance().GetCurrentControlState());
            Assert.True(GvrViewer.Instance.VRModeEnabled);
            // The back button in head mode logs a line that starts with closeUnity.
            Host.Command("click " + State + "head/head_back_button");
            Assert.Contains("closeUnity: ", Host.LogLines);
        }

        [Fact]
        public void V12_ReticleFillsForTheRowsTimeThenClicksAndAPadTapClicksAtOnce()
        {
            StartApp();
            const string reticle = "Cardboard/GvrMain/Head/Main Camera/CustomReticle/";
            // Gazing fills the reticle: at 0.5 s the fill is about half and the page is unchanged,
            // and by 1.2 s the click has fired and paged.
            Host.Command("enter " + Brands + "page/right");
            Host.Wait(0.5f);
            Assert.Equal(0.5f, At(reticle + "progress").GetComponent<Image>().fillAmount, 1);
            Assert.Equal("1/2", TextAt(Brands + "page/num"));
            Host.Wait(0.7f);
            Assert.Equal("2/2", TextAt(Brands + "page/num"));
            // Brand3 on page two is not clickable, so after 1.5 s of hover the progress image is
            // disabled.
            Host.Command("enter " + Brands + "Brand3");
            Host.Wait(1.5f);
            Assert.False(At(reticle + "progress").GetComponent<Image>().enabled);

            var target = new GameObject("target");
            InteractiveGo go = target.AddComponent<InteractiveGo>();
            // SetMid(4) gives the row id 5, and this row's tip text shows while the target is
            // hovered.
            go.SetMid(4);
            int clicks = 0;
            EventTriggerListener.Get(target).onClick += (g, e) => clicks++;
            Host.Command("enter target");
            Assert.Equal("锁定画面", TextAt(reticle + "tips/text"));
            // A Mouse0 press clicks at once, and the further 1.5 s of hover adds no second click.
            Host.Command("key Mouse0");
            Host.Wait(1.5f);
            Assert.Equal((1, 5), (clicks, go.GetInteractRow().id));
            Host.Command("enter " + State + "head/head_hand_flag");
            // Hovering the hand flag switches the gaze sprite to Hand.
            Assert.Equal("Hand", At(reticle + "gaze").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void V13_HoverHighlightScalesRecoloursRaisesAndIsClickableAfterItsTween()
        {
            StartApp();
            GameObject top = At(Menu + "UITopMenu/Top1");
            UIHighLight light = top.GetComponent<UIHighLight>();
            // Left before its tween ends: not clickable afterwards.
            Host.Command("enter " + Menu + "UITopMenu/Top1");
            Host.Wait(0.1f);
            Host.Command("exit " + Menu + "UITopMenu/Top1");
            Host.Wait(0.25f);
            Assert.False(light.IsClickAble);
            Host.Command("enter " + Menu + "UITopMenu/Top1");
            // On enter the button scales to 1.4, turns yellow and moves to sibling index 4, the
            // last of the five top slots, so it draws on top.
            Assert.Equal(new Vector3(1.4f, 1.4f, 1f), top.transform.localScale);
            Assert.Equal(Color.yellow, top.GetComponent<Image>().color);
            Assert.Equal(4, top.transform.GetSiblingIndex());
            // It only becomes clickable when its quarter-second tween ends, and by then it also
            // sits 0.2 forward.
            Assert.False(light.IsClickAble);
            Host.Wait(0.25f);
            Assert.True(light.IsClickAble);
            Assert.Equal(-0.2f, top.transform.localPosition.z, 3);
            Host.Command("click " + Menu + "UITopMenu/Top1");
            Host.Wait(0.25f);
            // After the click and the tween back, scale, colour, z and its original sibling index
            // 1 are restored, and the column list opens.
            Assert.Equal((Vector3.one, 0f, 1), (top.transform.localScale, top.transform.localPosition.z, top.transform.GetSiblingIndex()));
            Assert.Equal(Color.white, top.GetComponent<Image>().color);
            Assert.True(On(Columns));
        }
    }
}
