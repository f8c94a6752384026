/*
 * Drives the end-game ad scene: three tiles filled from the ad list, focus-driven video playback
 * with tracking requests, the back button's two steps, collider switching in the endgame-gearvr
 * scene, a position with too few ads, focus events and progress formatting. Tests read canvases,
 * texts and animator flags by path, and check tracker calls through HitsSince. Static settings on
 * WeltaRexScenes are changed for single tests and restored in finally.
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
    public class EndGameTests
    {
        /// <summary>
        /// Path prefix of the three tiles Left, Middle and Right.
        /// </summary>
        const string Tiles = "SceneObject/Sprites/";

        /// <summary>
        /// Checks the Canvas component's enabled flag, which is how the scene switches between the
        /// tiles and the video screen.
        /// </summary>
        static bool CanvasOn(string path) => At(path).GetComponent<Canvas>().enabled;

        [Fact]
        public void W3_ThreeTilesGetTitleStarsAndDownloadedCover()
        {
            Start("endgame");
            // The Right cover named ad4 is the last download the test waits on before checking all
            // three tiles.
            Assert.True(Host.WaitUntil(() => At(Tiles + "Right/Cover").GetComponent<RawImage>().texture.name == "ad4", 5));
            Host.Wait(0.2f);
            Assert.Equal(new[] { "Deep Sea Quest", "Castle Builder", "Moon Runner" }, new[] { "Left", "Middle", "Right" }.Select(t => TextAt(Tiles + t + "/Title")));
            Assert.True(At(Tiles + "Left/Price").GetComponent<Text>().enabled);
            // Star sprites follow each ad's rating, 3, 5 and 0 here.
            Assert.Equal(new[] { "star_3", "star_5", "star_0" }, new[] { "Left", "Middle", "Right" }.Select(t => At(Tiles + t + "/Stars").GetComponent<Image>().sprite.name));
            Texture cover = At(Tiles + "Middle/Cover").GetComponent<RawImage>().texture;
            // The downloaded cover keeps its 512 × 256 size.
            Assert.Equal((512, 256), (cover.width, cover.height));
            Assert.True(CanvasOn("SceneObject/Sprites"));
            Assert.False(CanvasOn("SceneObject/VideoScreen"));
        }

        [Fact]
        public void W4_FocusedTilePlaysItsVideoAndFiresStartedAndCompletedTrackers()
        {
            int hits = Start("endgame");
            Host.Wait(1f);
            // Entering a tile sets its animator's isFocused flag.
            Host.Command("enter " + Tiles + "Middle");
            Assert.True(At(Tiles + "Middle").GetComponent<Animator>().GetBool("isFocused"));
            // After 3 s the screen shows the tile's title, a total of 00:10 and a current time of
            // 00:02.
            Host.Wait(3f);
            Assert.Equal("Castle Builder", TextAt("SceneObject/VideoScreen/GameTitle"));
            Assert.Equal("00:10", TextAt("SceneObject/VideoScreen/TotalTime"));
            Assert.Equal("00:02", TextAt("SceneObject/VideoScreen/CurrentTime"));
            // While the tile's video plays, its cover is cleared and the video texture ad3 is on
            // the screen.
            Assert.Null(At(Tiles + "Middle/Cover").GetComponent<RawImage>().texture);
            Assert.Equal("ad3", At("SceneObject/VideoScreen/Video").GetComponent<RawImage>().mainTexture.name);
            Assert.Contains("GET track.adserver.example/ad3/started", HitsSince(hits));

            // At 12 s the 10-second video has finished, and the completed tracker reports
            // watch_time=10.
            Host.Wait(9f);
            Assert.Contains("GET track.adserver.example/ad3/completed?watch_time=10", HitsSince(hits));

            // Focusing Left restores Middle's cover, plays ad2 and clears Middle's focus.
            Host.Command("enter " + Tiles + "Left");
            Host.Wait(1f);
            Assert.Equal("Deep Sea Quest", TextAt("SceneObject/VideoScreen/GameTitle"));
            Assert.Equal("ad3", At(Tiles + "Middle/Cover").GetComponent<RawImage>().texture.name);
            Assert.Equal("ad2", At("SceneObject/VideoScreen/Video").GetComponent<RawImage>().mainTexture.name);
            Assert.False(At(Tiles + "Middle").GetComponent<Animator>().GetBool("isFocused"));
        }

        [Fact]
        public void W5_VideoScaleOpensTheScreenBackReturnsThenActivatesTheNextScene()
        {
            Start("endgame");
            Host.Wait(1f);
            Host.Command("enter " + Tiles + "Right");
            // VideoScaleButton swaps the tiles canvas for the video screen and labels the back
            // button Back.
            Host.Command("click " + Tiles + "Right/VideoScaleButton");
            Assert.True(CanvasOn("SceneObject/VideoScreen"));
            Assert.False(CanvasOn("SceneObject/Sprites"));
            Assert.Equal("Back", TextAt("SceneObject/BackButton/Text"));

            // The first back click returns to the tiles and relabels the button Close; the next
            // click loads NextScene.
            Host.Command("click SceneObject/BackButton");
            Assert.True(CanvasOn("SceneObject/Sprites"));
            Assert.Equal("Close", TextAt("SceneObject/BackButton/Text"));
            Assert.False(ActiveScene("NextScene"));

            Host.Command("click SceneObject/BackButton");
            Host.Wait(0.2f);
            Assert.True(ActiveScene("NextScene"));
        }

        [Fact]
        public void W5_BackWithNoNextSceneQuits()
        {
            // An empty NextSceneName makes the back button quit instead.
            WeltaRexScenes.NextSceneName = "";
            try
            {
                Start("endgame");
                Host.Wait(1f);
                Host.Command("click SceneObject/BackButton");
                Assert.True(Host.QuitRequested);
            }
            finally { WeltaRexScenes.NextSceneName = "NextScene"; }
        }

        [Fact]
        public void W5_GearVRVariantsSwitchTheirColliders()
        {
            // In this scene, scaling the video disables the tile's collider and enables the
            // screen's.
            Start("endgame-gearvr");
            Host.Wait(1f);
            Assert.True(At(Tiles + "Left").GetComponent<Collider>().enabled);
            Assert.False(At("SceneObject/VideoScreen").GetComponent<Collider>().enabled);
            Host.Command("click " + Tiles + "Left/VideoScaleButton");
            Assert.False(At(Tiles + "Left").GetComponent<Collider>().enabled);
            Assert.True(At("SceneObject/VideoScreen").GetComponent<Collider>().enabled);
        }

        [Fact]
        public void BackWhileFetchingLeavesAndTooFewAdsKeepTheTilesHidden()
        {
            // This position returns only two ads, which the scene logs and answers by keeping the
            // tiles canvas off.
            WeltaRexScenes.EndGamePositionId = "ENDGAME-SHORT";
            try
            {
                Start("endgame");
                Host.Wait(1f);
                Assert.Contains(Host.LogLines, l => l.Contains("no enough ad?! 2"));
                Assert.False(CanvasOn("SceneObject/Sprites"));
                // Hidden tiles do not take focus, but the back button still moves on to NextScene.
                Host.Command("enter " + Tiles + "Left");
                Assert.False(At(Tiles + "Left").GetComponent<Animator>().GetBool("isFocused"));
                Host.Command("click SceneObject/BackButton");
                Host.Wait(0.2f);
                Assert.True(ActiveScene("NextScene"));
            }
            finally { WeltaRexScenes.EndGamePositionId = "ENDGAME-01"; }
        }

        [Fact]
        public void FocusFollowsTheLastEnterAndAnyExitClearsIt()
        {
            Start("endgame");
            Host.Wait(1f);
            EndGameSpriteController sprites = At("SceneObject/Sprites").GetComponent<EndGameSpriteController>();
            var changes = new System.Collections.Generic.List<string>();
            // Records each FocusChanged event by tile name, or "null" when focus is cleared.
            sprites.FocusChanged += s => changes.Add(s != null ? s.name : "null");
            At(Tiles + "Left").GetComponent<EndGameSprite>().OnPointerEnter();
            // Entering the already focused tile again raises no event.
            At(Tiles + "Left").GetComponent<EndGameSprite>().OnPointerEnter();
            At(Tiles + "Middle").GetComponent<EndGameSprite>().OnPointerEnter();
            // An exit from Left while Middle is focused still clears focus and unsets Middle's
            // animator flag.
            At(Tiles + "Left").GetComponent<EndGameSprite>().OnPointerExit();
            Assert.Equal(new[] { "Left", "Middle", "null" }, changes);
            Assert.False(At(Tiles + "Middle").GetComponent<Animator>().GetBool("isFocused"));
        }

        [Fact]
        public void ProgressIsEmptyForNoTotalAndTimesAreTruncated()
        {
            Start("endgame");
            EndGameVideoScreen screen = At("SceneObject/VideoScreen").GetComponent<EndGameVideoScreen>();
            // A total of 0 gives a progress scale of 0 instead of dividing by zero.
            screen.UpdateVideoProgress(5f, 0f);
            Assert.Equal(0f, screen.progressImage.rectTransform.localScale.x);
            // 125.7 s shows as 02:05: 125 s is 2 minutes 5 seconds, and the fraction is dropped;
            // 600 s shows as 10:00.
            screen.UpdateVideoProgress(125.7f, 600f);
            Assert.Equal(("02:05", "10:00"), (screen.currentTimeText.text, screen.totalTimeText.text));
            // The scale is the unrounded ratio, 125.7 / 600 ≈ 0.2095.
            Assert.Equal(125.7f / 600f, screen.progressImage.rectTransform.localScale.x, 4);
        }
    }
}
