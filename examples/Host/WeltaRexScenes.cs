// What the Unity scenes of part 001 would hold: the loading screen (LoadingConfig,
// LoadingController, GameLoadingCanvas, VideoScreenCanvas, VideoTexture) and the end-game screen
// (EndGameConfig, EndGameController with its tiles, video screen and back button), with the
// scenes they open.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using weltaRex;
using StandIn;
using static Examples.SceneKit;

namespace Examples
{
    /// <summary>
    /// Builds the two ad screens in code and registers them with the scenes they open. The loading
    /// scene wires one LoadingController to a loading canvas, a video canvas and a VideoTexture
    /// whose only renderer is that canvas's quad; the start and skip buttons call the controller.
    /// The end-game scene builds one controller tree with three tiles, a video screen and a
    /// localized back button. A flag picks the plain or _GearVR component variants, and the _GearVR
    /// variants also get box colliders. The ids and scene names come from the public static fields
    /// and are read only while a scene is being built.
    /// </summary>
    public static class WeltaRexScenes
    {
        public const string AppId = "WR-APP-0001";
        public static string LoadingPositionId = "LOADING-VIDEO-01";
        public static string EndGamePositionId = "ENDGAME-01";
        public static string FirstSceneName = "FirstScene";
        public static string NextSceneName = "NextScene";

        public static void Register()
        {
            // The numbers run from 0 to 4, with the loading scene at 0; the last two are the
            // scenes the configs name.
            Host.RegisterScene("loading", BuildLoading, 0);
            Host.RegisterScene("endgame", () => BuildEndGame(false), 1);
            Host.RegisterScene("endgame-gearvr", () => BuildEndGame(true), 2);
            // Each target scene holds only a probe object named after the scene.
            Host.RegisterScene("FirstScene", () => Add<SceneProbe>("FirstScene", null), 3);
            Host.RegisterScene("NextScene", () => Add<SceneProbe>("NextScene", null), 4);
        }

        static void BuildLoading()
        {
            MainCamera();

            // Everything the loading canvas shows comes from this config.
            LoadingConfig config = Add<LoadingConfig>("LoadingConfig", null);
            config.AD_ID = AppId;
            config.Position_ID = LoadingPositionId;
            config.AppImage = BlankSprite("app_image", 512, 288);
            config.AppTitle = "Sky Castle";
            config.AppProvider = "Rex Studio";
            config.AppRelease = "12 Dec, 2026 Released";
            config.AppVersion = "1.2.0";
            // The value is copied here, so changing FirstSceneName after the scene is built has no
            // effect on it.
            config.FirstSceneName = FirstSceneName;

            // The controller is created before the canvases so that their buttons can bind to its
            // methods.
            LoadingController controller = Add<LoadingController>("LoadingController", null);

            Transform canvas = Make("GameLoadingCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
            GameLoadingCanvas loading = canvas.gameObject.AddComponent<GameLoadingCanvas>();
            loading.canvas = canvas.gameObject.AddComponent<CanvasGroup>();
            loading.gameImage = Add<Image>("GameImage", canvas);
            loading.gameTitleText = Text("Title", canvas);
            loading.gameProviderText = Text("Provider", canvas);
            loading.gameReleaseText = Text("Release", canvas);
            Transform status = Make("LoadingStatus", canvas).transform;
            loading.loadingStatusCanvas = status.gameObject.AddComponent<CanvasGroup>();
            loading.loadingIndicatorImage = Add<Image>("Indicator", status);
            // Three dots under the status group.
            loading.loadingDots = new[] { Add<RawImage>("Dot0", status), Add<RawImage>("Dot1", status), Add<RawImage>("Dot2", status) };
            loading.startButton = Button("StartButton", canvas, controller.OnStartGame);
            // The glow is a child of the start button, so it moves and hides with the button.
            loading.startButtonGlow = Add<CanvasGroup>("Glow", loading.startButton.transform);

            Transform screen = Make("VideoScreenCanvas", null, typeof(RectTransform), typeof(Canvas)).transform;
            VideoScreenCanvas video = screen.gameObject.AddComponent<VideoScreenCanvas>();
            video.canvas = screen.gameObject.AddComponent<CanvasGroup>();
            video.progressImage = Add<Image>("Progress", screen);
            video.currentTimeText = Text("CurrentTime", screen);
            video.totalTimeText = Text("TotalTime", screen);
            video.skipADButton = Button("SkipADButton", screen, controller.OnSkipAD);
            video.thisIsAD = Add<CanvasGroup>("ThisIsAD", screen);
            video.videoQuad = Add<MeshRenderer>("VideoQuad", screen);

            VideoTexture texture = Add<VideoTexture>("VideoTexture", null);
            // The quad is the only renderer VideoTexture is given.
            texture.associatedMeshRenders = new[] { video.videoQuad };

            // The controller is wired only after both canvases and the texture exist.
            controller.gameLoadingCanvas = loading;
            controller.videoScreenCanvas = video;
            controller.videoTexture = texture;
        }

        static void BuildEndGame(bool gearVR)
        {
            MainCamera();

            EndGameConfig config = Add<EndGameConfig>("EndGameConfig", null);
            config.AD_ID = AppId;
            config.Position_ID = EndGamePositionId;
            config.NextSceneName = NextSceneName;

            EndGameController controller = Add<EndGameController>("EndGameController", null);
            Transform scene = Make("SceneObject", null).transform;
            controller.sceneObject = scene.gameObject;

            GameObject spritesObject = Make("Sprites", scene, typeof(RectTransform), typeof(Canvas));
            // Both variants are stored in a base-type variable, so the _GearVR variant must derive
            // from EndGameSpriteController.
            EndGameSpriteController sprites = gearVR ? spritesObject.AddComponent<EndGameSpriteController_GearVR>() : spritesObject.AddComponent<EndGameSpriteController>();
            // Each controller's canvases array holds only the Canvas on its own object.
            sprites.canvases = new[] { spritesObject.GetComponent<Canvas>() };
            sprites.leftSprite = Tile("Left", spritesObject.transform);
            sprites.middleSprite = Tile("Middle", spritesObject.transform);
            sprites.rightSprite = Tile("Right", spritesObject.transform);
            if (gearVR)
            {
                ((EndGameSpriteController_GearVR)sprites).colliders = new Collider[] {
                    sprites.leftSprite.gameObject.AddComponent<BoxCollider>(), sprites.middleSprite.gameObject.AddComponent<BoxCollider>(), sprites.rightSprite.gameObject.AddComponent<BoxCollider>() };
            }
            controller.spriteController = sprites;

            GameObject screenObject = Make("VideoScreen", scene, typeof(RectTransform), typeof(Canvas));
            EndGameVideoScreen screen = gearVR ? screenObject.AddComponent<EndGameVideoScreen_GearVR>() : screenObject.AddComponent<EndGameVideoScreen>();
            screen.canvases = new[] { screenObject.GetComponent<Canvas>() };
            screen.rawImage = Add<RawImage>("Video", screenObject.transform);
            screen.progressImage = Add<Image>("Progress", screenObject.transform);
            screen.currentTimeText = Text("CurrentTime", screenObject.transform);
            screen.totalTimeText = Text("TotalTime", screenObject.transform);
            screen.gameTitleText = Text("GameTitle", screenObject.transform);
            screen.videoLoadingAnimator = Add<Animator>("VideoLoading", screenObject.transform);
            screen.tagButton = Button("TagButton", screenObject.transform, screen.OnClickTagButton);
            // The video screen gets a single collider on its own object.
            if (gearVR) ((EndGameVideoScreen_GearVR)screen).colliders = new Collider[] { screenObject.AddComponent<BoxCollider>() };
            controller.videoScreen = screen;

            Button back = Button("BackButton", scene, controller.OnClickBackButton);
            // The back label's text comes from ADLocalizedText with this id, not from a literal.
            ADLocalizedText backText = Text("Text", back.transform).gameObject.AddComponent<ADLocalizedText>();
            backText.localizedID = "ID_EndGame_Controller_Close";
            controller.backButtonText = backText;
        }

        /// <summary>
        /// One tile: focus animator, title, a price text starting as "FREE", a cover, a loading
        /// animator, stars, two buttons and pointer enter and exit handlers.
        /// </summary>
        static EndGameSprite Tile(string name, Transform parent)
        {
            GameObject go = Make(name, parent, typeof(RectTransform));
            EndGameSprite sprite = go.AddComponent<EndGameSprite>();
            sprite.focusAnimator = go.AddComponent<Animator>();
            sprite.titleText = Text("Title", go.transform);
            sprite.priceText = Text("Price", go.transform, "FREE");
            sprite.rawImage = Add<RawImage>("Cover", go.transform);
            // The cover starts with a small 4×4 texture, so rawImage.texture is never null from
            // the start.
            sprite.rawImage.texture = new Texture2D(4, 4) { name = "cover_placeholder" };
            sprite.videoLoadingAnimator = Add<Animator>("VideoLoading", go.transform);
            sprite.starImage = Add<Image>("Stars", go.transform);
            sprite.tagButton = Button("TagButton", go.transform, sprite.OnClickTagButton);
            Button("VideoScaleButton", go.transform, sprite.OnClickVideoScaleButton);
            // Pointer enter and exit reach the tile through event-trigger entries on its root
            // object.
            On(go, EventTriggerType.PointerEnter, sprite.OnPointerEnter);
            On(go, EventTriggerType.PointerExit, sprite.OnPointerExit);
            return sprite;
        }
    }
}
