/*
 * Checks the small scene components one at a time in the films scene. Each test starts the scene,
 * adds components to new objects through the SceneKit helpers and sets their private serialized
 * fields by name with Set. It then steps simulated time with Host.Wait or Host.Frame and asserts
 * on transforms, images, text and shader settings. Attach wraps creation in Host.DeferAwake so
 * fields are filled before Awake runs, as they are when a scene loads; components that need no
 * such fields are added directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Examples.SceneKit;
using static Tests.TestHost;

namespace ProgressBar.Tests
{
    /// <summary>The small components, attached in the films scene (it holds the Cardboard rig).</summary>
    public class ComponentTests
    {
        /// <summary>
        /// Vectors count as equal within a thousandth of a unit, because positions computed from
        /// angles carry float error.
        /// </summary>
        static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-3f;

        /// <summary>A component whose serialized fields are set before it wakes, as in a scene.</summary>
        static T Attach<T>(string name, Action<T> set = null) where T : Component
        {
            // The deferral is disposed when the using block ends, after set has filled the fields,
            // so Awake runs before the caller gets the component.
            using (Host.DeferAwake())
            {
                T c = Add<T>(name, null);
                set?.Invoke(c);
                return c;
            }
        }

        [Fact]
        public void AutoClick_RingAboveTheGazePointFillsAndHides()
        {
            Start("films");
            CiclularProgress ring = Add<CiclularProgress>("Ring", null);
            Image fill = ring.gameObject.AddComponent<Image>();
            // The ring's fill image goes into m_Progress, and the ring starts inactive because
            // AutoClick shows it on EnterEvent.
            Set(ring, "m_Progress", fill);
            ring.gameObject.SetActive(false);
            AutoClick auto = Add<AutoClick>("Target", null);
            auto.ProgressRadialHollow = ring.gameObject;
            auto.transform.position = new Vector3(1, 2, 3);
            // The frame lets the components start before the hover begins.
            Host.Frame();

            Host.Command("enter Target");
            auto.SendMessage("EnterEvent");
            Assert.True(ring.gameObject.activeSelf);
            // The ring is placed 0.5 above the target.
            Assert.True(Near(new Vector3(1, 2.5f, 3), ring.transform.position));
            Host.Wait(0.75f);
            // The fill is about half after 0.75 s and full by 1.55 s, so a full ring takes about
            // 1.5 s; ExitEvent hides the ring.
            Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
            Host.Wait(0.8f);
            Assert.Equal(1f, fill.fillAmount);
            auto.SendMessage("ExitEvent");
            Assert.False(ring.gameObject.activeSelf);
        }

        [Fact]
        public void DestroyAfterSecondsAndDontDestroyOnLoad()
        {
            Start("films");
            // With _second 1 the object is still there at 0.95 s and gone by 1.05 s.
            Add<DestroyAfterSeconds>("Timed", null)._second = 1;
            Add<DontDestroyOnLoad>("Kept", null);
            Host.Wait(0.95f);
            Assert.NotNull(At("Timed"));
            Host.Wait(0.1f);
            Assert.Null(At("Timed"));

            // Loading level 1 replaces the scene with FilmPlayer; the DontDestroyOnLoad object
            // survives, and the Cardboard rig from films does not.
            Application.LoadLevel(1);
            Host.Frame();
            Assert.True(ActiveScene("FilmPlayer"));
            Assert.NotNull(At("Kept"));
            Assert.Null(At("Cardboard"));
        }

        [Fact]
        public void Rotators_TurnAtTheirRatesAndLoadingCtrlShowsProgress()
        {
            Start("films");
            Transform spin = Add<GameObjectRotate>("Spin", null).transform;
            Transform tumble = Add<Rotation>("Tumble", null).transform;
            Image ring = Add<Image>("Ring", null);
            ring.gameObject.AddComponent<LoadingStartus>();
            Transform rot = Make("Rot", null).transform;
            MeshRenderer door = Add<MeshRenderer>("DoorLight", null);
            door.material.SetColor("_TintColor", new Color(1, 0.5f, 0, 1));
            // LoadingCtrl gets its rotation target, percent text and 90 degrees-per-second speed
            // through its fields before it wakes.
            LoadingCtrl ctrl = Attach<LoadingCtrl>("LoadingCtrl", c => { Set(c, "mRot", rot); Set(c, "mText", Text("Percent", null)); Set(c, "mSpeed", 90f); });
            Host.Frame();
            Quaternion spun = spin.rotation, tumbled = tumble.rotation;

            var fills = new List<float>();
            Host.Wait(1f);
            // After one second GameObjectRotate has turned 100 degrees while its up stays world
            // up, and Rotation has turned only pi degrees.
            Assert.Equal(100f, Quaternion.Angle(spun, spin.rotation), 1);
            Assert.True(Near(Vector3.up, spin.up));
            Assert.Equal(Mathf.PI, Quaternion.Angle(tumbled, tumble.rotation), 1);
            // Over 100 frames the loading ring stays below full and drops exactly once, so it
            // wraps around instead of reaching 1.
            for (int i = 0; i < 100; i++) { Host.Frame(); fills.Add(ring.fillAmount); }
            Assert.True(fills.Max() < 1f);
            Assert.Single(fills.Zip(fills.Skip(1), (a, b) => b < a), down => down);
            // rot's z angle equals seconds since load times 90, mod 360, so it turns at mSpeed
            // degrees per second.
            Assert.Equal(Time.timeSinceLevelLoad * 90f % 360f, rot.localEulerAngles.z, 1);

            // SetProgress(50) writes "50%" and sets the door light's tint alpha to 0.25 with its
            // colour unchanged.
            ctrl.SetProgress(50);
            Assert.Equal("50%", TextAt("Percent"));
            Assert.Equal(new Color(1, 0.5f, 0, 0.25f), door.material.GetColor("_TintColor"));
        }

        [Fact]
        public void FaceCamera_KeepsAheadOfTheHead()
        {
            Start("films");
            Transform tip = Add<FaceCamera>("Tip", null).transform;
            // At yaw 90 the tip sits 5 ahead on x, facing the same way; at pitch -30 it moves to y
            // 2.5 (5·sin 30°) and z 5·cos 30°, so it stays 5 units along the gaze.
            Host.Command("look 0 90");
            Assert.True(Near(new Vector3(5, 0, 0), tip.position));
            Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, 90, 0), tip.rotation), 1);
            Host.Command("look -30 0");
            Assert.True(Near(new Vector3(0, 2.5f, 5 * Mathf.Cos(Mathf.PI / 6)), tip.position));
        }

        [Fact]
        public void TwoFaceFlip_TurnsToTheFacePresetForIt()
        {
            Start("films");
            Transform front = Make("Front", null).transform, back = Make("Back", null).transform;
            Transform card = Attach<TwoFaceFlipAnimation>("Card", c => { Set(c, "mFront", front.gameObject); Set(c, "mBack", back.gameObject); }).transform;
            front.SetParent(card, false);
            back.SetParent(card, false);

            // The flip can take up to 7 s to start. A second later the card matches the back
            // face's preset rotation while the front stays at identity; later it turns back to
            // match the front.
            Assert.True(Host.WaitUntil(() => back.localRotation != Quaternion.identity, 7));
            Host.Wait(1.05f);
            Assert.True(card.localRotation == back.localRotation);
            Assert.True(front.localRotation == Quaternion.identity);
            Assert.True(Host.WaitUntil(() => card.localRotation != back.localRotation, 7));
            Host.Wait(1.05f);
            Assert.True(card.localRotation == front.localRotation);
        }

        [Fact]
        public void ShowFpsAndShaderQuality()
        {
            Start("films");
            Host.Wait(1.1f);
            // The FPS Display shows 60 or 61 frames per second with two decimals once its first
            // second has passed.
            Assert.Matches(@"^6[01]\.\d\dFPS$", At("FPS Display").GetComponent<GUIText>().text);

            // ShaderQuality maps the quality level to the maximum shader LOD: 2 gives 300 and 5
            // gives 600. The level is set back to 2 afterwards so later tests start from it.
            QualitySettings.SetQualityLevel(2);
            Add<ShaderQuality>("Quality", null);
            Host.Frame();
            Assert.Equal(300, Shader.globalMaximumLOD);
            QualitySettings.SetQualityLevel(5);
            Host.Frame();
            Assert.Equal(600, Shader.globalMaximumLOD);
            QualitySettings.SetQualityLevel(2);
        }

        [Fact]
        public void GazeCursor_ClampsProgressAndSizesOnHover()
        {
            Start("films");
            Image progress = Add<Image>("Progress", null), cursor = Add<Image>("Cursor", null);
            // GazeCursor is found by its full name in the components' assembly and added as a
            // runtime Type, with its fields set by name as for the others.
            Type type = typeof(ColorProgressAble).Assembly.GetType("braribexADUnity.GazeCursor");
            GameObject go = new GameObject("GazeCursor");
            using (Host.DeferAwake())
            {
                Component c = go.AddComponent(type);
                Set(c, "progressImage", progress);
                Set(c, "cursorImage", cursor);
            }
            Host.Frame();
            // The cursor rests at 30 by 30 once started.
            Assert.Equal(new Vector2(30, 30), cursor.rectTransform.sizeDelta);

            // SetProgress clamps to the 0 to 1 range: 1.3 becomes 1 and -0.2 becomes 0.
            go.SendMessage("SetProgress", 1.3f);
            Assert.Equal(1f, progress.fillAmount);
            go.SendMessage("SetProgress", -0.2f);
            Assert.Equal(0f, progress.fillAmount);

            // Hover grows the cursor to 65 within 0.3 s and UnHover returns it to 30.
            go.SendMessage("Hover", true);
            Host.Wait(0.3f);
            Assert.Equal(new Vector2(65, 65), cursor.rectTransform.sizeDelta);
            go.SendMessage("UnHover");
            Host.Wait(0.3f);
            Assert.Equal(new Vector2(30, 30), cursor.rectTransform.sizeDelta);
            Host.Command("pause");
            Host.Command("resume");
            // After a pause and resume the cursor is set to 20 by 20.
            Assert.Equal(new Vector2(20, 20), cursor.rectTransform.sizeDelta);
        }

        [Fact]
        public void ColorProgressFadeAndChangeOrder()
        {
            Start("films");
            Image[] bars = null;
            ColorProgressAble colors = Attach<ColorProgressAble>("Bars", c =>
            {
                bars = Enumerable.Range(0, 4).Select(i => Add<Image>("Bar" + i, c.transform)).ToArray();
                foreach (Image bar in bars) bar.color = Color.gray;
                Set(c, "m_Images", bars);
                Set(c, "m_HighLight", Color.yellow);
            });
            // Progress 0.6 across four bars gives 2.4, so the first two bars take the highlight;
            // progress 0 returns all of them to their gray colour.
            colors.SetProgress(0.6f);
            Assert.Equal(new[] { Color.yellow, Color.yellow, Color.gray, Color.gray }, bars.Select(b => b.color));
            colors.SetProgress(0f);
            Assert.All(bars, b => Assert.Equal(Color.gray, b.color));

            Image screen = Add<Image>("FadeScreen", null);
            screen.enabled = false;
            Fade fade = Attach<Fade>("Fade", c => Set(c, "mFadeImage", screen));
            Host.Frame();
            // Fade enables its image when it starts, even though the image was disabled before.
            Assert.True(screen.enabled);
            fade.FadeIn();
            Host.Wait(1f);
            // One second into FadeIn the alpha is about half; FadeOut then ends at fully
            // transparent black within 1.1 s and stops fading.
            Assert.InRange(screen.color.a, 0.45f, 0.55f);
            fade.FadeOut();
            Host.Wait(1.1f);
            Assert.Equal(new Color(0, 0, 0, 0), screen.color);
            Assert.False(fade.IsFading);
            fade.FadeOut();
            Host.Wait(2.1f);
            // A second FadeOut, started from clear, ends at opaque black after 2.1 s.
            Assert.Equal(Color.black, screen.color);

            Transform panel = Make("Panel", null).transform;
            Make("A", panel);
            // With ChildOrder, Change moves B from index 1 to the last index, 2, and Reset puts it
            // back at 1; D has no type set, so Change and Reset leave it at index 0.
            ChangeOrder order = Attach<ChangeOrder>("B", c => { c.transform.SetParent(panel, false); c.m_ChangeOrderType = ChangeOrder.ChangeOrderDef.ChildOrder; });
            Make("C", panel);
            order.Change();
            Assert.Equal(2, order.transform.GetSiblingIndex());
            order.Reset();
            Assert.Equal(1, order.transform.GetSiblingIndex());
            ChangeOrder none = Attach<ChangeOrder>("D", c => c.transform.SetParent(panel, false));
            none.transform.SetSiblingIndex(0);
            none.Change();
            Assert.Equal(0, none.transform.GetSiblingIndex());
            none.Reset();
            Assert.Equal(0, none.transform.GetSiblingIndex());
        }

        [Fact]
        public void NewVideoInfo_RequestProcessChecksErrno()
        {
            Start("films");
            NewVideoInfo info = Add<NewVideoInfo>("Info", null);
            (string err, string data) Request(string url, string field, int value)
            {
                var form = new WWWForm();
                form.AddField("num", 8);
                form.AddField(field, value);
                (string, string) result = ("unset", "unset");
                // RequestProcess is a coroutine run on the NewVideoInfo object. The callback
                // stores the error and data, and the wait ends once the error slot no longer holds
                // the "unset" marker.
                info.StartCoroutine(NewVideoInfo.RequestProcess(url, form, (e, d) => result = (e, d)));
                Host.WaitUntil(() => result.Item1 != "unset", 5);
                return result;
            }

            var ok = Request(NewVideoInfo.cVideoList, "page", 0);
            Assert.Null(ok.err);
            Assert.StartsWith("{\"errno\":0", ok.data);
            // Failures return an error text with null data: one message for a page past the end,
            // another for an unknown id, and the HTTP status for a missing path.
            Assert.Equal(("no more films", null), Request(NewVideoInfo.cVideoList, "page", 40));
            Assert.Equal(("no such film", null), Request(NewVideoInfo.cVideoInfo, "id", 9999));
            Assert.Equal(("404 Not Found", null), Request("http://www.videoservice.example/api/none", "id", 1));
            // The secret keys the HMAC (RFC 2202's second HMAC-SHA1 case).
            Assert.Equal("7/zfauXrL6LSdBbV8YTfnCWafHk=", info.MakeToken("Jefe", "what do ya want for nothing?"));
        }
    }
}
