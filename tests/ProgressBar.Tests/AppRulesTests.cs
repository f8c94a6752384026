/*
 * Checks the video app's paging and text helpers, its notification center and favourites store,
 * its network managers and some older panels. Pure helpers are called directly, and the rest run
 * after Program.Setup or StartApp. Host.Wait moves simulated time and Host.Command clicks or
 * enters objects by path, while results are read from Host.LogLines, the objects' state and
 * helpers imported from AppTests and TestHost. PlayerPrefs, singletons and Host.Proxy are shared
 * between tests, so a test clears what it relies on first or restores the proxy in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Examples;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ProgressBar.Tests.AppTests;
using static Tests.TestHost;

namespace ProgressBar.Tests
{
    /// <summary>The rules the video app's jobs rest on, and its older panels (V14).</summary>
    public class AppRulesTests
    {
        /// <summary>
        /// Each row gives perPage, page, total, count and the expected tip. With 8 items at 6 a
        /// page there are two pages, so page 1 reads "1/2" and page 2, which holds 2 items, reads
        /// "2/2". A total of 0 still reads "1/1".
        /// </summary>
        [Theory]
        [InlineData(6, 1, 8, 6, "1/2")]
        [InlineData(6, 2, 8, 2, "2/2")]
        [InlineData(6, 1, 6, 6, "1/1")]
        [InlineData(6, 1, 0, 0, "1/1")]
        public void CheckCurrentPageGivesThePageOfTheServersPaging(int perPage, int page, int total, int count, string tip)
        {
            MyMonoTools.CheckCurrentPage(perPage, page, total, count, out int current, out int max, out string text);
            Assert.Equal(tip, text);
            Assert.Equal(tip, current + "/" + max);
        }

        [Fact]
        public void PageItemCountsAndTitleCuts()
        {
            // With 6 a page, a full page counts 6 and the last page counts the remainder: a total
            // of 8 gives 6 on page 1 and 2 on page 2, and a total of 0 gives 0.
            Assert.Equal(new[] { 0, 4, 6, 2, 6 }, new[] { (1, 0), (1, 4), (1, 8), (2, 8), (2, 12) }.Select(p => MyMonoTools.GetCurrentPageItemNum(p.Item1, 6, p.Item2)));
            // The first n characters are kept and the suffix is added only when something was cut.
            // A null suffix adds nothing, and null text with n of 0 gives the suffix alone.
            Assert.Equal("abcd...", MyMonoTools.StringTrunCat("abcdef", 4, "..."));
            Assert.Equal("abcd", MyMonoTools.StringTrunCat("abcdef", 4, null));
            Assert.Equal("abc", MyMonoTools.StringTrunCat("abc", 4, ".."));
            Assert.Equal("..", MyMonoTools.StringTrunCat(null, 0, ".."));
            // Assert.Throws needs exactly System.Exception, not a subclass.
            Assert.Throws<Exception>(() => MyMonoTools.StringTrunCat("abc", 0, ".."));
        }

        [Fact]
        public void NotificationObserversHaveOneHandlerANameAndGoWithTheirObject()
        {
            Program.Setup();
            NotificationCenter center = NotificationCenter.GetInstance();
            var calls = new List<string>();
            object owner = new object();
            // A second handler under the same owner and name replaces the first, so "old" must not
            // be recorded.
            center.AddObserver(owner, n => calls.Add("old"), "a");
            // This handler registers another observer while "a" is being posted, so posting must
            // cope with the observer table changing under it.
            center.AddObserver(owner, n => { calls.Add("a" + n.Object); center.AddObserver(owner, x => { }, "c"); }, "a");
            center.AddObserver(owner, n => calls.Add("b"), "b");
            var gone = new GameObject("gone").AddComponent<Text>();
            center.AddObserver(gone, n => calls.Add("gone"), "a");
            // The owner is destroyed before the post, so its handler must not run.
            UnityEngine.Object.DestroyImmediate(gone.gameObject);
            center.PostNotification("a", 1);
            // RemoveObserver drops every name registered for the owner, so the later posts of "a"
            // and "b" reach no one and only "a1" is left.
            center.RemoveObserver(owner);
            center.PostNotification("a", 2);
            center.PostNotification("b", 3);
            Assert.Equal(new[] { "a1" }, calls);
        }

        [Fact]
        public void FavouritesArePagedNewestFirst()
        {
            Program.Setup();
            // PlayerPrefs persists to a file, so the saved favourites key is deleted before the
            // store is used.
            PlayerPrefs.DeleteKey("RMSFavoriteInfos");
            FavoriteRmsManager store = FavoriteRmsManager.Instance;
            foreach (int id in new[] { 1, 2, 3, 4, 5, 6, 7, 8 }) store.AddItemToFavorite(new VideoInfo { id = id, title = "t" + id });
            Assert.Equal(8, store.GetRmsFavoriteInfos().rmsdata.Count);
            // Ids 1 to 8 were added in order. Newest first, page 1 of 6 holds 8 down to 3, and
            // page 2 holds 2 and 1. Oldest first, page 2 holds 7 then 8.
            Assert.Equal(new[] { 8, 7, 6, 5, 4, 3 }, store.GetCurrentPageItemInfo(1, 6, true).Select(v => v.id));
            Assert.Equal(new[] { 2, 1 }, store.GetCurrentPageItemInfo(2, 6, true).Select(v => v.id));
            Assert.Equal(new[] { 7, 8 }, store.GetCurrentPageItemInfo(2, 6, false).Select(v => v.id));
            Assert.Empty(store.GetCurrentPageItemInfo(3, 6, true));
            Assert.Empty(store.GetCurrentPageItemInfo(0, 6, true));
            store.DelItemFormFavorite(new VideoInfo { id = 3 });
            Assert.False(store.CheckItemIsCollect(new VideoInfo { id = 3 }));
            Assert.True(store.CheckItemIsCollect(new VideoInfo { id = 4 }));
        }

        [Theory]
        [InlineData(201001, "a7001")]
        [InlineData(999999, "first_frame")]
        public void PlayInfoPlaysThePartnersStreamAndIgnoresAnErrorCode(int id, string texture)
        {
            int hits = StartApp(Request(id));
            Host.Wait(1f);
            Assert.Equal(texture, Shown("ScreenIMAX"));
            // The hd stream request must appear among the hits since start exactly when id is
            // 201001.
            Assert.Equal(id == 201001, HitsSince(hits).Any(h => h.StartsWith("GET stream.uppl.example/vod/7001/1/a7001.mp4?mtype=hd")));
            Assert.DoesNotContain(Host.LogLines, l => l.Contains("Exception"));
        }

        /// <summary>
        /// Records each Finish callback's data in arrival order, so a request that gave nothing
        /// shows as a null entry.
        /// </summary>
        class Replies : DorterenGetCategoryListListener, DorterenGetCategoryResourceListListener, DorterenGetInfoRecommendListListener, DorterenGetPlayInfoListener
        {
            public readonly List<object> Got = new List<object>();
            public void StartDorterenGetCategoryList() { }
            public void FinishDorterenGetCategoryList(DorterenRPGetCategoryList data) { Got.Add(data); }
            public void StartDorterenGetCategoryResourceList() { }
            public void FinishDorterenGetCategoryResourceList(DorterenRPGetCategoryResourceList data) { Got.Add(data); }
            public void StartDorterenGetInfoRecommendList() { }
            public void FinishDorterenGetInfoRecommendList(DorterenRPGetInfoRecommendList data) { Got.Add(data); }
            public void StartDorterenGetPlayInfo() { }
            public void FinishDorterenGetPlayInfo(DorterenRPGetPlayInfo data) { Got.Add(data); }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ManagersHandNullOnAFailedRequestOrAnUnreadableReplyAndThePlayerKeepsItsState(bool failed)
        {
            StartApp();
            var replies = new Replies();
            NetConstString.URL_ROOT = "http://track.adserver.example/";
            // With failed set, the proxy points at loopback port 9 instead of the test server.
            if (failed) Host.Proxy = new WebProxy("http://127.0.0.1:9");
            try
            {
                DorterenGetCategoryListManager.Instance.RequestCategoryList(replies, 1, 6, "SY01");
                DorterenGetCategoryResourceListManager.Instance.RequestCategoryResourceList(replies, 11, 6, 1);
                DorterenGetInfoRecommendListManager.Instance.RequestInfoRecommendList(replies, 1, 8, "SP01");
                DorterenGetPlayInfoManager.Instance.RequestPlayInfo(replies, 101120);
                Host.Wait(0.1f);
                // After 0.1 s of simulated time, all four managers must have called back with
                // null.
                Assert.Equal(new object[] { null, null, null, null }, replies.Got);
                Host.Command("click " + Res + "Res1");
                Host.Wait(0.5f);
            }
            finally { Host.Proxy = new WebProxy("http://127.0.0.1:" + Server.Port); }
            Assert.Contains("Error: FinishDorterenGetPlayInfo is error!", Host.LogLines);
            Assert.Equal("first_frame", Shown("ScreenIMAX"));
            Assert.True(On(Player + "good_tip"));
        }

        [Fact]
        public void V14_OlderPanelsWorkWhenAttached()
        {
            StartApp();
            Transform special = At(Root + "Special").transform;
            var tips = new GameObject("UIMessageTipManager").AddComponent<UIMessageTipManager>();
            tips.transform.SetParent(special, false);
            tips.ready321Parent = new GameObject("ready321");
            tips.readyPlayParent = new GameObject("ready_play");
            foreach (GameObject p in new[] { tips.ready321Parent, tips.readyPlayParent })
                foreach (string n in new[] { "hand", "head" }) new GameObject(n).transform.SetParent(p.transform, false);
            UILabel label = new GameObject("label").AddComponent<UILabel>();
            // SceneKit.Set places the label in the private _ready321Tip field, since the component
            // is wired by hand.
            SceneKit.Set(tips, "_ready321Tip", new[] { label });
            UIMessageTipManager.Instance.Show(TipType.READ_321);
            // Just over a second later the label holds the text beginning with 2, and the head
            // child is shown under ready321 while the hand child is hidden.
            Host.Wait(1.05f);
            Assert.Equal("2秒后矫正视角！", label.text);
            Assert.True(tips.ready321Parent.transform.Find("head").gameObject.activeSelf && !tips.ready321Parent.transform.Find("hand").gameObject.activeSelf);
            // Once the control state is HAND, READ_PLAY hides ready321 and shows readyPlay with
            // its hand child.
            StateManager.GetInstance().SetCurrentControlState(ControlState.HAND);
            tips.Show(TipType.READ_PLAY);
            Host.Wait(0.1f);
            Assert.True(tips.readyPlayParent.activeSelf && !tips.ready321Parent.activeSelf && tips.readyPlayParent.transform.Find("hand").gameObject.activeSelf);

            GameObject go = new GameObject("state");
            UIStateSelect select = go.AddComponent<UIStateSelect>();
            select._stateCamera = new GameObject("camera").AddComponent<Camera>();
            select.hand_obj = new GameObject("hand");
            select.head_obj = new GameObject("head");
            select.hand_head_flag = new GameObject("hand_head");
            select.head_hand_flag = new GameObject("head_hand");
            select.hand_back_button = select.head_back_button = new GameObject("back");
            Host.Wait(0.1f);
            Assert.Equal(ControlState.HAND, select._state);
            Assert.True(select.hand_obj.activeSelf && !select.head_obj.activeSelf && !GvrViewer.Instance.VRModeEnabled);
            // Clicking the hand_head flag shows head_obj and turns VR mode on. Both back fields
            // are one object, so the next click reaches it whichever mode shows.
            Host.Command("click hand_head");
            Assert.True(select.head_obj.activeSelf && GvrViewer.Instance.VRModeEnabled);
            Host.Command("click back");
            Assert.Contains("closeUnity: ", Host.LogLines);

            Transform parent = new GameObject("items").transform;
            Transform[] items = Enumerable.Range(0, 2).Select(i => new GameObject("item" + i).AddComponent<Image>().transform).ToArray();
            foreach (Transform t in items) t.SetParent(parent, false);
            Transform panel = new GameObject("panel").transform;
            new GameObject("Play").transform.SetParent(panel, false);
            // go is made inactive so the tween's private fields are filled before it is enabled
            // again.
            go.SetActive(false);
            UITweenManager tween = go.AddComponent<UITweenManager>();
            SceneKit.Set(tween, "mParent", parent);
            SceneKit.Set(tween, "mExitListener", panel);
            go.SetActive(true);
            // Entering item0 moves it to z = -20 (checked to one decimal) and shows Play. It also
            // turns item0's raycast target off.
            Host.Command("enter items/item0");
            Host.Wait(1.05f);
            Assert.Equal(-20f, items[0].localPosition.z, 1);
            Assert.True(panel.Find("Play").gameObject.activeSelf && !items[0].GetComponent<Image>().raycastTarget);
            Host.Command("click panel/Play");
            Assert.Contains("点击了开始游戏", Host.LogLines);
            // Entering item1 sends item0 back to z = 0 with its raycast target on, and brings
            // item1 to -20.
            Host.Command("enter items/item1");
            Host.Wait(1.05f);
            Assert.Equal((0f, -20f), (items[0].localPosition.z, items[1].localPosition.z));
            Assert.True(items[0].GetComponent<Image>().raycastTarget);
        }
    }
}
