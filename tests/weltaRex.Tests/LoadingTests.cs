/*
 * Tests the loading scene from start to activation: an ad video plays while the next scene loads
 * in the background, and the scene is activated by the ad's end, a skip, the start button or a
 * failed fetch. Each test calls Start, which returns a mark into the request log. The test then
 * moves simulated time with Host.Wait or WaitUntil, reads UI state by hierarchy path, and checks
 * the tracking requests sent after that mark with HitsSince. Tests that change host or scene
 * settings put them back in a finally block so later tests see the usual values.
 */
using System.Linq;
using Examples;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestHost;

namespace weltaRex.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void W1_AdPlaysWhileTheSceneLoadsAndItsEndActivatesTheScene()
        {
            // The returned count marks where this test's requests begin, so HitsSince ignores
            // requests sent by earlier tests.
            int hits = Start("loading");
            Host.Wait(0.5f);
            Assert.Equal("Sky Castle", TextAt("GameLoadingCanvas/Title"));
            Assert.Equal("Rex Studio", TextAt("GameLoadingCanvas/Provider"));
            Assert.Equal("1.2.0", At("LoadingConfig").GetComponent<UserDataCollector>().appVersion);
            // Low priority holds while the ad plays and is expected back at Normal once the scene
            // has been activated.
            Assert.Equal(ThreadPriority.Low, Application.backgroundLoadingPriority);

            Assert.True(Host.WaitUntil(() => TextAt("VideoScreenCanvas/CurrentTime") == "00:02", 10));
            Assert.Equal("00:06", TextAt("VideoScreenCanvas/TotalTime"));
            Assert.Equal("ad1", At("VideoScreenCanvas/VideoQuad").GetComponent<MeshRenderer>().material.mainTexture.name);

            // A disabled indicator image means background loading has finished. The start button
            // is up by then, but the scene is not active yet because the ad is still playing.
            Assert.True(Host.WaitUntil(() => !At("GameLoadingCanvas/LoadingStatus/Indicator").GetComponent<Image>().enabled, 10));
            Assert.True(At("GameLoadingCanvas/StartButton").activeSelf);
            Assert.False(ActiveScene("FirstScene"));
            Host.Wait(2f);
            Assert.Equal(0f, At("VideoScreenCanvas/ThisIsAD").GetComponent<CanvasGroup>().alpha);

            Assert.True(Host.WaitUntil(() => ActiveScene("FirstScene"), 10));
            // The ad's total time reads 00:06, so activation driven by the ad's end falls between
            // about 6 and 8 seconds.
            Assert.InRange(Time.time, 6f, 8f);
            Assert.Equal(ThreadPriority.Normal, Application.backgroundLoadingPriority);
            string[] sent = HitsSince(hits);
            Assert.Contains("GET track.adserver.example/ad1/started", sent);
            Assert.Contains("GET track.adserver.example/ad1/completed?watch_time=6", sent);
        }

        [Fact]
        public void W1_FailedFetchActivatesTheSceneAsSoonAsLoadingIsDone()
        {
            // An unknown position id makes the fetch fail with no ad. This is a shared static
            // setting, so the finally block puts back the usual id.
            WeltaRexScenes.LoadingPositionId = "NO-SUCH-POSITION";
            try
            {
                int hits = Start("loading");
                Assert.True(Host.WaitUntil(() => ActiveScene("FirstScene"), 10));
                // With no ad, activation waits only for loading, which here ends at about 3
                // seconds.
                Assert.InRange(Time.time, 3f, 3.5f);
                Assert.Contains(Host.LogLines, l => l.Contains("OnFetchCompleted() error:ADFETCHER_ERROR_TYPE_NOAD"));
                Assert.DoesNotContain(HitsSince(hits), h => h.Contains("adserver"));

                // The answer handed on only after loading is done (the controller drives the SDK from
                // its Update): no start button meanwhile, and the failure then activates the scene.
                Start("loading");
                LoadingController loading = At("LoadingController").GetComponent<LoadingController>();
                // Disabling the controller stops its Update. The fetch answer is therefore never
                // passed on, and the scene must stay inactive until the controller is enabled
                // again.
                loading.enabled = false;
                Host.Wait(4f);
                Assert.False(At("GameLoadingCanvas/StartButton").activeSelf);
                Assert.False(ActiveScene("FirstScene"));
                loading.enabled = true;
                Assert.True(Host.WaitUntil(() => ActiveScene("FirstScene"), 1));
            }
            finally { WeltaRexScenes.LoadingPositionId = "LOADING-VIDEO-01"; }
        }

        [Fact]
        public void W2_SkipFiresTheSkipTrackerWithThePlayedTimeAndActivatesTheScene()
        {
            int hits = Start("loading");
            var controller = new GameController();
            At("LoadingController").GetComponent<LoadingController>().AddSkipADController(controller);
            Assert.True(Host.WaitUntil(() => At("VideoScreenCanvas/SkipADButton").activeInHierarchy, 10));
            Assert.True(controller.active);
            Host.Command("click VideoScreenCanvas/SkipADButton");
            Host.Wait(0.2f);
            Assert.True(ActiveScene("FirstScene"));
            string skip = HitsSince(hits).Single(h => h.Contains("/action/Skip"));
            // The text after "watch_time=" (11 characters) is parsed with the invariant culture,
            // so a decimal point parses the same on any machine.
            float played = float.Parse(skip.Substring(skip.IndexOf("watch_time=") + 11), System.Globalization.CultureInfo.InvariantCulture);
            // The skip button appears about 3 seconds in, and the click follows straight away, so
            // the reported played time is just over 3.
            Assert.InRange(played, 3f, 3.3f);
            Assert.DoesNotContain(HitsSince(hits), h => h.Contains("ad1/completed"));
        }

        /// <summary>
        /// Records the last value given to SetActive, so a test can check that registered
        /// controllers were enabled before the button appeared.
        /// </summary>
        class GameController : IStartGameController, ISkipADController
        {
            public bool active;
            public void SetActive(bool isActive) { active = isActive; }
            public void OnStartGame() { }
            public void OnSkipAD() { }
        }

        [Fact]
        public void W2_StartButtonActivatesTheLoadedSceneAndRegisteredControllersAreEnabledFirst()
        {
            Start("loading");
            var controller = new GameController();
            At("LoadingController").GetComponent<LoadingController>().AddStartGameController(controller);
            Assert.True(Host.WaitUntil(() => At("GameLoadingCanvas/StartButton").activeInHierarchy, 10));
            Assert.True(controller.active);
            Host.Command("click GameLoadingCanvas/StartButton");
            Host.Wait(0.2f);
            Assert.True(ActiveScene("FirstScene"));
            // The start button appears when loading ends at about 3 seconds, and the click
            // activates the scene at once, well before the ad would end.
            Assert.InRange(Time.time, 3f, 4f);
        }

        [Fact]
        public void SkipBeforeLoadingIsDoneWaitsForTheSceneThenActivatesIt()
        {
            // A 5-second load makes sure the skip comes before loading is done.
            Host.SceneLoadSeconds = 5f;
            try
            {
                int hits = Start("loading");
                Assert.True(Host.WaitUntil(() => TextAt("VideoScreenCanvas/CurrentTime") == "00:01", 10));
                At("LoadingController").GetComponent<LoadingController>().OnSkipAD();
                Host.Wait(1f);
                // After the skip the video canvas is already hidden, but the scene stays inactive
                // until loading finishes.
                Assert.Equal(0f, At("VideoScreenCanvas").GetComponent<CanvasGroup>().alpha);
                Assert.False(ActiveScene("FirstScene"));
                Assert.True(Host.WaitUntil(() => ActiveScene("FirstScene"), 10));
                Assert.InRange(Time.time, 5f, 6f);
                // The skip tracker fires exactly once, even though activation is delayed until
                // after the skip.
                Assert.Single(HitsSince(hits), h => h.Contains("/action/Skip"));
            }
            finally { Host.SceneLoadSeconds = 0.5f; }
        }
    }
}
