/*
 * Drives the SDK parts a game calls itself, each in the otherwise empty NextScene. The parts
 * covered are a 360 video texture, the controller overlay, the vision impression tracker, a video
 * ad's trackers and a button image swapper. Each test builds the objects and wires their fields by
 * hand with the SceneKit helpers, then moves simulated time or sends pointer and look commands
 * through the host. Direct calls such as FixedUpdate and ADController.Instance.Update show which
 * work happens only when that method runs.
 */
using System.Linq;
using Examples;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Examples.SceneKit;
using static Tests.TestHost;

namespace weltaRex.Tests
{
    /// <summary>The SDK's calls that a game makes itself, driven through the host.</summary>
    public class SdkCallsTests
    {
        [Fact]
        public void W6_VideoTexture360PlaysPausesResumesStopsAndSetsAlpha()
        {
            Start("NextScene");
            VideoTexture360 video = Add<VideoTexture360>("Sphere", null);
            // The video needs a mesh renderer to draw on, and SetAlpha later changes that
            // renderer's material.
            video.associatedMeshRenders = new[] { video.gameObject.AddComponent<MeshRenderer>() };
            Host.Wait(0.1f);
            Assert.False(video.IsVideoReady());
            video.LoadVideo("http://cdn.adserver.example/video/ad4.mp4");
            Assert.True(Host.WaitUntil(video.IsVideoStart, 5));
            Assert.True(video.IsVideoReady());
            // The length is in milliseconds: 12000 is a 12-second clip.
            Assert.Equal((12000L, 1920, 960), (video.GetVideoLength(), video.GetVideoWidth(), video.GetVideoHeight()));
            Host.Wait(2f);
            video.Pause();
            long paused = video.GetVideoCurrentTime();
            // After 2 seconds of playback the position is about 2000 ms. The next wait checks that
            // pausing freezes it.
            Assert.InRange(paused, 1900, 2100);
            Host.Wait(1f);
            Assert.Equal(paused, video.GetVideoCurrentTime());
            video.Resume();
            video.SetAlpha(0.5f);
            Assert.Equal(0.5f, video.associatedMeshRenders[0].material.color.a);
            Host.Wait(1f);
            // One more second after resuming gives about 3000 ms, so the time spent paused was not
            // counted.
            Assert.InRange(video.GetVideoCurrentTime(), 2900, 3100);
            video.Stop();
            Assert.Equal(0, video.GetVideoCurrentTime());
            Assert.False(video.IsVideoEnd());

            video.LoadVideo("http://cdn.adserver.example/video/missing.mp4");
            // An unreachable URL must end in the error state instead of hanging in loading.
            Assert.True(Host.WaitUntil(video.IsVideoError, 5));
        }

        [Fact]
        public void W7_ControllerCanvasShowsWithdrawsAndComesBackOnALookDown()
        {
            Start("NextScene");
            MainCamera();
            ADController.Instance.Init(WeltaRexScenes.AppId);
            GameObject go = Make("ControllerCanvas", null, typeof(RectTransform));
            ControllerCanvas overlay = go.AddComponent<ControllerCanvas>();
            overlay.canvas = go.AddComponent<CanvasGroup>();
            overlay.leftPanel = Add<ControllerLeftPanel>("Left", go.transform);
            overlay.leftPanel.canvas = overlay.leftPanel.gameObject.AddComponent<CanvasGroup>();
            overlay.leftPanel.loadingIndicator = Make("Loading", overlay.leftPanel.transform);
            overlay.leftPanel.loadedIndicator = Make("Loaded", overlay.leftPanel.transform);
            ControllerRightPanel right = overlay.rightPanel = Add<ControllerRightPanel>("Right", go.transform);
            right.canvas = right.gameObject.AddComponent<CanvasGroup>();
            right.skipADRemainText = Text("Remain", right.transform);
            right.skipADButton = Button("Skip", right.transform, null);
            right.progressImage = Add<Image>("Progress", right.transform);
            right.currentTimeText = Text("Current", right.transform);
            right.totalTimeText = Text("Total", right.transform);
            Host.Frame();
            // The overlay starts hidden once it has had its first frame.
            Assert.Equal(0f, overlay.canvas.alpha);

            overlay.ShowAndBegin();
            Assert.Equal(1f, overlay.canvas.alpha);
            Host.Wait(1.9f);
            Assert.Equal(1f, overlay.canvas.alpha);
            Host.Wait(0.5f);
            Assert.Equal(0f, overlay.canvas.alpha);
            // About 2 seconds after ShowAndBegin the overlay hides itself and drops to y = -5, out
            // of the default view.
            Assert.Equal(-5f, go.transform.position.y);

            Host.Look(40, 0);
            // Looking down brings the overlay back only after a delay: it is still hidden at 0.8 s
            // and shown by 1.4 s, back at y = 0.
            Host.Wait(0.8f);
            Assert.Equal(0f, overlay.canvas.alpha);
            Host.Wait(0.6f);
            Assert.Equal(1f, overlay.canvas.alpha);
            Assert.Equal(0f, go.transform.position.y);

            // Looking back up hides it again within half a second.
            Host.Look(-10, 0);
            Host.Wait(0.5f);
            Assert.Equal(0f, overlay.canvas.alpha);

            overlay.CompleteLoading();
            overlay.SetSkipADRemainSecond(3);
            Assert.Equal("3", right.skipADRemainText.text);
            Assert.False(right.skipADButton.gameObject.activeSelf);
            overlay.ActivateSkipAD();
            Assert.True(right.skipADButton.gameObject.activeSelf);
            overlay.UpdateVideoProgress(30f, 120f);
            // The progress bar's x scale is current over total: 30 / 120 = 0.25. Both times are
            // formatted as mm:ss.
            Assert.Equal(("00:30", "02:00", 0.25f), (right.currentTimeText.text, right.totalTimeText.text, right.progressImage.rectTransform.localScale.x));
            Assert.True(overlay.leftPanel.loadedIndicator.activeSelf);
            Assert.False(overlay.leftPanel.loadingIndicator.activeSelf);
        }

        /// <summary>
        /// Nullable, so a test can tell "never reported" apart from a real false.
        /// </summary>
        class VisionUpdater : IVisionImpTrackerUpdate
        {
            public bool? valid;
            public void OnVisionValid(bool bValid) { valid = bValid; }
        }

        [Fact]
        public void W8_VisionImpTrackerReportsAngleAndSize()
        {
            Start("NextScene");
            MainCamera();
            Transform board = Make("Board", null).transform;
            board.position = new Vector3(0, 0, 4);
            // The tracker is a ScriptableObject and gets no engine callbacks, so the test calls
            // FixedUpdate itself to make it evaluate.
            VisionImpTracker tracker = ScriptableObject.CreateInstance<VisionImpTracker>();
            var updater = new VisionUpdater();
            tracker.setVITrackerUpdater(updater);
            // The board is watched with a 0.5 by 0.5 size, 4 units straight ahead of the camera.
            tracker.transformChanged(board, new Vector2(0.5f, 0.5f));

            tracker.FixedUpdate();
            Assert.True(updater.valid);
            // Turning 70 degrees away puts the board outside the valid view angle.
            Host.Look(0, 70);
            tracker.FixedUpdate();
            Assert.False(updater.valid);
            Host.Look(0, 0);
            // Looking straight again with the board at 6 units makes it appear too small, so the
            // tracker still reports invalid.
            board.position = new Vector3(0, 0, 6);
            tracker.FixedUpdate();
            Assert.False(updater.valid);
        }

        class Listener : IFetchADListener
        {
            public ADFetcherResponse response;
            public void OnFetchCompleted(ADFetcherResponse response) { this.response = response; }
        }

        [Fact]
        public void W9_VideoADTrackerFindsPercentageAndActionTrackersThatFire()
        {
            int hits = Start("NextScene");
            ADController.Instance.Init(WeltaRexScenes.AppId);
            var listener = new Listener();
            ADController.Instance.FetchVideo(WeltaRexScenes.LoadingPositionId, 1, listener);
            Host.Frame();
            // A frame alone does not deliver the answer. Only ADController.Instance.Update hands
            // it to the listener, which is why the loading controller has to keep updating.
            Assert.Null(listener.response);
            ADController.Instance.Update();
            VideoADTracker tracker = listener.response.GetAD(0).GetVideoADTracker();
            Assert.NotNull(tracker.GetStartedTracker());
            Assert.NotNull(tracker.GetCompletedTracker());

            int index = -1;
            // A 60-percent lookup succeeds from start index 1 and from 0 and writes the matching
            // index back. It fails from 2, and a 10-percent lookup finds nothing.
            Assert.True(tracker.FindPercentageTracker(60, 1, ref index));
            Assert.Equal(1, index);
            Assert.True(tracker.FindPercentageTracker(60, 0, ref index));
            Assert.Equal(0, index);
            Assert.False(tracker.FindPercentageTracker(60, 2, ref index));
            Assert.False(tracker.FindPercentageTracker(10, 0, ref index));

            VideoADActionTracker action = null;
            // The action name matches regardless of case: "SKIP" finds the "Skip" tracker at index
            // 2.
            Assert.True(tracker.FindActionTracker("SKIP", ref index, ref action));
            Assert.Equal((2, "Skip"), (index, action.GetAction()));
            Assert.False(tracker.FindActionTracker("mute", ref index, ref action));
            action.Fire();
            // The request is sent on the next frame, not during Fire itself.
            Host.Frame();
            Assert.Contains("GET track.adserver.example/ad1/action/Skip", HitsSince(hits));
        }

        [Fact]
        public void W10_ButtonImageUpdaterSwapsSprites()
        {
            Start("NextScene");
            GameObject go = Make("Button", null);
            Image image = go.AddComponent<Image>();
            ButtonImageUpdater updater = go.AddComponent<ButtonImageUpdater>();
            updater.normal = BlankSprite("normal", 8, 8);
            updater.hover = BlankSprite("hover", 8, 8);
            updater.click = BlankSprite("click", 8, 8);
            // Event triggers route pointer events to the updater, which swaps the Image sprite.
            On(go, EventTriggerType.PointerEnter, updater.OnPointerEnter);
            On(go, EventTriggerType.PointerExit, updater.OnPointerExit);
            On(go, EventTriggerType.PointerDown, updater.OnPointerDown);
            On(go, EventTriggerType.PointerUp, updater.OnPointerUp);
            Host.Frame();
            Assert.Equal("normal", image.sprite.name);
            Host.Command("enter Button");
            Assert.Equal("hover", image.sprite.name);
            Host.Command("down Button");
            Assert.Equal("click", image.sprite.name);
            Host.Command("exit Button");
            // Leaving while pressed keeps the click sprite. Releasing afterwards goes back to
            // normal, not hover, because the pointer is already outside.
            Assert.Equal("click", image.sprite.name);
            Host.Command("up Button");
            Assert.Equal("normal", image.sprite.name);
        }
    }
}
