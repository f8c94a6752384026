/*
 * Drives the films scene through the test host and checks its online poster list, paging, detail
 * panel, local-folder listing, message boxes and back-key exit. Each test starts a scene with
 * Start, sends click, enter and key commands through Host.Command, advances time with Host.Wait,
 * Host.Frame or Host.WaitUntil, and reads objects back by hierarchy path with At and TextAt.
 * Network traffic is checked by keeping the hit count that Start returns and filtering HitsSince
 * from that point. The local-folder tests set FilmScenes.VideoFolder before Start, so the folder
 * and its files must exist before the scene loads.
 */
using System.IO;
using System.Linq;
using Examples;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestHost;

namespace ProgressBar.Tests
{
    public class FilmTests
    {
        /// <summary>
        /// Hierarchy path prefixes that end in a slash, so a child name appends directly: List +
        /// "Icon3" gives "Cardboard/Canvas/localList/Icon3".
        /// </summary>
        const string Canvas = "Cardboard/Canvas/", List = Canvas + "localList/", Detail = Canvas + "Detail/", Local = Canvas + "LocalVideos/";
        /// <summary>
        /// Path of the cloned message box panel under UIRoot that the F3 tests inspect.
        /// </summary>
        const string Panel = "UIRoot/MessageBoxPanel(Clone)/";

        /// <summary>
        /// The null-conditional returns null while a slot has no sprite yet, so Shows can poll a
        /// slot before its poster has arrived.
        /// </summary>
        static string Poster(int slot) => At(List + "Icon" + slot).GetComponent<Image>().sprite?.name;
        /// <summary>
        /// Polls until the slot's sprite name equals id and returns false if the limit of 5 passes
        /// first, which is why callers wrap it in Assert.True.
        /// </summary>
        static bool Shows(int slot, string id) => Host.WaitUntil(() => Poster(slot) == id, 5);
        /// <summary>
        /// Counts only movie-list POSTs recorded after hit index since; the trailing space in the
        /// prefix stops longer paths that share this one from matching.
        /// </summary>
        static int MovieHits(int since) => HitsSince(since).Count(h => h.StartsWith("POST api.movies.example/api/gameapi/movieonline "));

        /// <summary>The films scene listing a new folder holding empty files of these names.</summary>
        static string StartWithFiles(string folder, params string[] names)
        {
            // The folder is deleted first so files left from an earlier run cannot add names to
            // the listing.
            string dir = Path.Combine(PersistentPath, folder);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            // Only the names matter to the listing, so every file is written empty.
            foreach (string name in names) File.WriteAllText(Path.Combine(dir, name), "");
            // Must be set before Start, because the scene reads the folder while it loads.
            FilmScenes.VideoFolder = dir;
            Start("films");
            // Switches to the Local tab and runs one frame so the slots are filled before the
            // caller reads them.
            Host.Command("click " + Canvas + "Tabs/Local");
            Host.Frame();
            return dir;
        }

        /// <summary>
        /// Reads slots Video1 to Video8 and keeps the labels of the active ones only, so a page
        /// holding two files yields a two-name array.
        /// </summary>
        static string[] Files() => Enumerable.Range(1, 8).Select(i => At(Local + "Video" + i)).Where(g => g.activeSelf).Select(g => g.GetComponentInChildren<Text>().text).ToArray();

        [Fact]
        public void F1_PageOfEightPostersPagingDetailsPanelsAndPlay()
        {
            // hits marks where this test's requests begin, so the page-0 request check ignores
            // traffic from earlier tests.
            int hits = Start("films");
            // Slot 8 showing 1007 means the whole first page has arrived; slot 1 holds 772, and
            // slot n from 2 to 8 holds 1000 + n - 1.
            Assert.True(Shows(8, "1007"));
            Assert.Equal("772", Poster(1));
            Assert.Equal("长江七号", TextAt(List + "Icon1/Title"));
            Assert.Equal("The Long Road Home Again", TextAt(List + "Icon8/Title"));
            Assert.Contains("POST api.movies.example/api/gameapi/movieonline num=8&page=0&classify=0", HitsSince(hits));

            // Addpage moves to the next page, which starts at 1008, and Minuspage returns; the
            // short wait lets the rest of page 0 refill before slot 8 is checked.
            Host.Command("click " + List + "Addpage");
            Assert.True(Shows(1, "1008"));
            Host.Command("click " + List + "Minuspage");
            Assert.True(Shows(1, "772"));
            Host.Wait(0.3f);
            Assert.Equal("1007", Poster(8));

            // A pointer enter on a slot starts its PointerEnter animation without opening
            // anything.
            Host.Command("enter " + List + "Icon2");
            Assert.Equal("PointerEnter", At(List + "Icon2").GetComponent<Animation>().playing);
            // Slot 2 on page 0 is film 1001, so the detail panel must show poster 1001 and that
            // film's synopsis while the list is hidden.
            Host.Command("click " + List + "Icon2");
            Host.Wait(0.2f);
            Assert.False(At(Canvas + "localList").activeSelf);
            Assert.Equal("1001", At(Detail + "Poster").GetComponent<Image>().sprite.name);
            Assert.Equal("《Ocean Deep》简介：第2部影片。", TextAt(Detail + "Synopsis"));
            // Back hides Detail and shows the list again.
            Host.Command("click " + Detail + "Back");
            Assert.True(At(Canvas + "localList").activeSelf);
            Assert.False(At(Canvas + "Detail").activeSelf);

            // The two tabs are exclusive: each one shows its own panel and hides the other.
            Host.Command("click " + Canvas + "Tabs/Local");
            Assert.True(At(Canvas + "LocalVideos").activeSelf);
            Assert.False(At(Canvas + "localList").activeSelf);
            Host.Command("click " + Canvas + "Tabs/Online");
            Assert.True(At(Canvas + "localList").activeSelf);
            Assert.False(At(Canvas + "LocalVideos").activeSelf);

            // The httpload component on the canvas holds fileapp, the URL that Play hands to the
            // player.
            httpload films = At("Cardboard/Canvas").GetComponent<httpload>();
            // Slot 4 is film 1003, so Play must load FilmPlayer one frame later with 1003's URL
            // saved under the key "1003" and a doublescreen flag of 1.
            Host.Command("click " + List + "Icon4");
            Host.Wait(0.2f);
            Host.Command("click " + Detail + "Play");
            Host.Frame();
            Assert.True(ActiveScene("FilmPlayer"));
            Assert.Equal("http://media.moviehub.example/film/1003.mp4", films.fileapp);
            Assert.Equal(films.fileapp, PlayerPrefs.GetString("1003"));
            Assert.Equal(1, PlayerPrefs.GetInt("1003doublescreen"));
        }

        [Fact]
        public void F1_PagingStopsAtBothEndsWithListsInStepWithTheSlots()
        {
            int hits = 0;
            // With poster 1001 unserved during start, slot 3 must still show 1002 and open 1002's
            // details, so a missing image leaves the other slots in step with the list.
            Unserved("http://img.moviehub.example/poster/1001.png", () =>
            {
                hits = Start("films");
                Assert.True(Shows(8, "1007"));
            });
            Assert.Equal("1002", Poster(3));
            Host.Command("click " + List + "Icon3");
            Host.Wait(0.2f);
            Assert.Equal("1002", At(Detail + "Poster").GetComponent<Image>().sprite.name);
            Host.Command("click " + Detail + "Back");
            // before is taken after Back so that MovieHits counts only what the Minuspage click on
            // page 0 sends, which must be nothing besides the Info message.
            int before = Server.Hits.Count;
            Host.Command("click " + List + "Minuspage");
            Assert.Equal("已经是首页了", TextAt(Canvas + "Info"));
            Assert.Equal(0, MovieHits(before));

            // Four Addpage clicks step through pages whose first films are eight apart.
            foreach (string first in new[] { "1008", "1016", "1024", "1032" })
            {
                Host.Command("click " + List + "Addpage");
                Assert.True(Shows(1, first));
            }
            // A fifth Addpage past the last page shows the Info message and leaves the list on
            // films 1032 to 1039.
            Host.Command("click " + List + "Addpage");
            Host.Wait(0.5f);
            Assert.Equal("已经是最后一页了", TextAt(Canvas + "Info"));
            // The page value is an item offset: the fifth page is 5 × 8 = 40.
            Assert.Contains("POST api.movies.example/api/gameapi/movieonline num=8&page=40&classify=0", HitsSince(hits));
            Assert.True(Shows(8, "1039"));
            // Slot 3 on the last page is 1034, so the detail list still matches the slots after
            // the refused page move.
            Host.Command("click " + List + "Icon3");
            Host.Wait(0.2f);
            Assert.Equal("1034", At(Detail + "Poster").GetComponent<Image>().sprite.name);
            Assert.Equal("《哪吒》简介：第35部影片。", TextAt(Detail + "Synopsis"));
            // After two seconds the Info text has been cleared.
            Host.Wait(2f);
            Assert.Null(TextAt(Canvas + "Info"));

            Host.Command("click " + Detail + "Back");
            // Paging back from the last page lands on the page starting at 1024, and slot 1 opens
            // 1024, so the detail data follows backward paging too.
            Host.Command("click " + List + "Minuspage");
            Assert.True(Shows(1, "1024"));
            Host.Command("click " + List + "Icon1");
            Host.Wait(0.2f);
            Assert.Equal("1024", At(Detail + "Poster").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void F1_ShortPageHidesTheSpareSlotsAndPagingBackShowsThem()
        {
            Start("films");
            Assert.True(Shows(8, "1007"));
            // With voideoType set to 2, the next page holds only films 1028 and 1029, so slots 3
            // to 8 must be hidden.
            At("Cardboard/Canvas").GetComponent<httpload>().voideoType = 2;
            Host.Command("click " + List + "Addpage");
            Assert.True(Shows(2, "1029"));
            Assert.Equal("1028", Poster(1));
            // The expected array lists the active state of slots Icon1 to Icon8 in order.
            Assert.Equal(new[] { true, true, false, false, false, false, false, false }, Enumerable.Range(1, 8).Select(i => At(List + "Icon" + i).activeSelf));
            // Paging back refills all eight slots, up to 1027, and shows the hidden slots again.
            Host.Command("click " + List + "Minuspage");
            Assert.True(Shows(8, "1027"));
            Assert.True(At(List + "Icon3").activeSelf);
        }

        [Fact]
        public void F2_FolderListedEightAPageAndPlayed()
        {
            // Ten .mp4 files plus four names that are other types or only resemble .mp4; only the
            // ten may be listed.
            string[] films = Enumerable.Range(1, 10).Select(i => "film" + i + ".mp4").ToArray();
            StartWithFiles("videos", films.Concat(new[] { "notes.txt", "clip.avi", "trailer.mp4.txt", "extra.mp4x" }).ToArray());
            string[] first = Files();
            Assert.Equal(8, first.Length);
            // Ten files make two pages, 8 and 2; the combined names are compared sorted because
            // the order within the listing is not checked.
            Host.Command("click " + Local + "Next");
            string[] second = Files();
            Assert.Equal(2, second.Length);
            Assert.Equal(films.OrderBy(f => f), first.Concat(second).OrderBy(f => f));
            // Next on the last page keeps it, and Prev returns exactly the first page.
            Host.Command("click " + Local + "Next");
            Assert.Equal(second, Files());
            Host.Command("click " + Local + "Prev");
            Assert.Equal(first, Files());

            // A second StartWithFiles restarts the scene on another folder; a name containing a
            // space must be listed and played unchanged.
            string dir = StartWithFiles("360", "Ocean IMAX.mp4");
            Assert.Equal(new[] { "Ocean IMAX.mp4" }, Files());
            Host.Command("click " + Local + "Video1");
            Host.Frame();
            Assert.True(ActiveScene("Cinema"));
            // Clicking the file loads Cinema with the file's full path and a playVideoType of 0.
            Assert.Equal(Path.Combine(dir, "Ocean IMAX.mp4"), videolist._instance.playVideoPath);
            Assert.Equal(0, videolist._instance.playVideoType);
        }

        [Fact]
        public void F2_PageCountFollowsTheFileCount()
        {
            // Exactly eight files fill one page, so Next has no further page to show.
            StartWithFiles("eight", Enumerable.Range(1, 8).Select(i => i + ".mp4").ToArray());
            string[] page = Files();
            Assert.Equal(8, page.Length);
            Host.Command("click " + Local + "Next");
            Assert.Equal(page, Files());

            // A folder with no .mp4 leaves Video1 empty; clicking it shows the Tip message and
            // stays in the films scene.
            StartWithFiles("none", "a.avi");
            Host.Command("click " + Local + "Video1");
            Assert.Equal("未找到匹配类型的电影", TextAt(Local + "Tip"));
            Assert.True(ActiveScene("films"));
        }

        [Fact]
        public void F3_MessageBoxOkCancelCallbackAndToast()
        {
            Start("films");
            // TwoButton opens a box with both buttons; Cancel closes it and logs its line, and Ok
            // logs a different line.
            Host.Command("click UIRoot/TwoButton");
            Assert.True(At(Panel + "Box/Cancel").activeInHierarchy);
            Assert.Equal("这是多行文本提示框\n显示“是”和“否”按钮！", At(Panel + "Box/Message").GetComponent<UILabel>().text);
            Host.Command("click " + Panel + "Box/Cancel");
            Assert.False(At(Panel + "Box").activeSelf);
            Assert.Contains("您点击了否按钮！", Host.LogLines);
            Host.Command("click UIRoot/TwoButton");
            Host.Command("click " + Panel + "Box/Ok");
            Assert.Contains("您点击了是按钮！", Host.LogLines);

            // OneButton reuses the panel with Cancel hidden, and its Ok runs the single-button
            // callback.
            Host.Command("click UIRoot/OneButton");
            Assert.False(At(Panel + "Box/Cancel").activeSelf);
            Assert.Equal("再按一次退出播放器！", At(Panel + "Box/Message").GetComponent<UILabel>().text);
            Host.Command("click " + Panel + "Box/Ok");
            Assert.Contains("单行文本提示框回调函数", Host.LogLines);

            // The first Escape only shows the toast; it is still up at 0.9 s and gone by 1.05 s,
            // with no quit requested.
            Host.Command("key Escape");
            Assert.True(At(Panel + "Toast").activeSelf);
            Assert.Equal("再按一次退出影院", At(Panel + "Toast/Label").GetComponent<UILabel>().text);
            Host.Wait(0.9f);
            Assert.True(At(Panel + "Toast").activeSelf);
            Host.Wait(0.15f);
            Assert.False(At(Panel + "Toast").activeSelf);
            Assert.False(Host.QuitRequested);
        }

        [Fact]
        public void F3_SecondEscapeQuitsOnlyWithinItsTime()
        {
            Start("films");
            // The presses are 0.4 s and then 0.2 s apart; the first two do not quit and the third
            // does.
            Host.Command("key Escape");
            Assert.False(Host.QuitRequested);
            Host.Wait(0.4f);
            Host.Command("key Escape");
            Assert.False(Host.QuitRequested);
            Host.Wait(0.2f);
            Host.Command("key Escape");
            Assert.True(Host.QuitRequested);

            Start("films");
            // Loading level 1 brings up FilmPlayer, which has its own back-key handling.
            Application.LoadLevel(1);
            Host.Frame();
            Assert.True(ActiveScene("FilmPlayer"));
            // In FilmPlayer the first Escape shows TipBg, which is hidden again by 2.1 s; the next
            // press only rearms.
            Host.Command("key Escape");
            Assert.True(At("UIRoot/TipBg").activeSelf);
            Host.Wait(2.1f);
            Assert.False(At("UIRoot/TipBg").activeSelf);
            // A press 1.5 s after the previous one is close enough to quit.
            Host.Command("key Escape");
            Assert.False(Host.QuitRequested);
            Host.Wait(1.5f);
            Host.Command("key Escape");
            Assert.True(Host.QuitRequested);
        }
    }
}
