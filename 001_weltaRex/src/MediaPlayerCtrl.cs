/*
 * Turns the polled state of a Java video player into one-shot C# events and hands the video
 * texture to the associated renderers and raw images. Setup must run before Load or any control
 * call, since they all use the player it creates. Update does nothing until then. Load resets the
 * raised flags. Each Update then reads the Java state and raises OnError, or OnReady, OnStart and
 * OnEnd in that order, each at most once per load. Draw runs on ready and on SetAlpha and pushes
 * the current texture and alpha to every associated target.
 */
namespace weltaRex
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The SDK's video player over the device's Java media player. VideoTexture and VideoTexture360
    /// own one each and forward their lifecycle to it. Player events are read from the Java state in
    /// Update and raised once per loaded video. The video is drawn through the material of the
    /// associated renderers and raw images; a RawImage shows it while its own texture is null.
    /// </summary>
    internal class MediaPlayerCtrl
    {
        const string PLAYER_CLASS = "com.weltarex.vrad.VideoPlayer";

        // Java player states.
        const int STATE_IDLE = 0;
        const int STATE_LOADING = 1;
        const int STATE_READY = 2;
        const int STATE_PLAYING = 3;
        /// <summary>
        /// Values 4 and 5 have no name here. Update treats them as ready but neither playing nor
        /// ended.
        /// </summary>
        const int STATE_END = 6;
        const int STATE_ERROR = 7;

        public string targetMediaPath;
        public bool isTransparent;
        public bool isInsideGeometry;
        public ColorSpace colorSpace;
        public MeshRenderer[] associatedMeshRenders;
        public RawImage[] associatedRawImages;

        public Action OnReady;
        public Action OnStart;
        public Action OnEnd;
        public Action OnError;

        AndroidJavaObject player;
        Texture2D videoTexture;
        bool autoPlay;
        /// <summary>
        /// Load resets all four together. Each flag keeps its event from firing again while the
        /// Java state stays the same over many frames.
        /// </summary>
        bool readyRaised, startRaised, endRaised, errorRaised;
        /// <summary>
        /// Set only when an application pause stopped a video that was playing, so resuming
        /// restarts playback only in that case.
        /// </summary>
        bool pausedByApplication;
        float alpha = 1f;

        public void Setup()
        {
            player = new AndroidJavaObject(PLAYER_CLASS);
        }

        public void Start()
        {
            if (!string.IsNullOrEmpty(targetMediaPath))
            {
                Load(targetMediaPath, true);
            }
        }

        public void Load(string path, bool autoPlay)
        {
            // Read only once, when Update first sees the video past loading.
            this.autoPlay = autoPlay;
            readyRaised = startRaised = endRaised = errorRaised = false;
            player.Call("load", path);
        }

        public void Update()
        {
            if (null == player)
            {
                return;
            }

            int state = player.Call<int>("getState");
            if (state == STATE_ERROR)
            {
                if (!errorRaised)
                {
                    errorRaised = true;
                    ADLogger.Instance.E("[MediaPlayerCtrl] " + player.Call<string>("getError"));
                    Raise(OnError);
                }
                return;
            }
            if (state == STATE_IDLE || state == STATE_LOADING)
            {
                return;
            }
            // The first frame whose state is past loading creates the texture from the video's
            // width and height, draws it and raises OnReady, all before autoplay starts.
            if (!readyRaised)
            {
                readyRaised = true;
                videoTexture = new Texture2D(GetVideoWidth(), GetVideoHeight());
                videoTexture.name = System.IO.Path.GetFileNameWithoutExtension(player.Call<string>("getPath"));
                Draw();
                Raise(OnReady);
                if (autoPlay)
                {
                    Play();
                    // Reads the state again so that a play that takes effect at once raises
                    // OnStart in this same frame.
                    state = player.Call<int>("getState");
                }
            }
            // STATE_END is included so that a video that ends before any frame saw it playing
            // still raises OnStart before OnEnd.
            if ((state == STATE_PLAYING || state == STATE_END) && !startRaised)
            {
                startRaised = true;
                Raise(OnStart);
            }
            if (state == STATE_END && !endRaised)
            {
                endRaised = true;
                Raise(OnEnd);
            }
        }

        public void OnDestroy()
        {
            if (null != player)
            {
                player.Call("release");
            }
        }

        public void OnApplicationPause(bool bPause)
        {
            if (bPause && player.Call<int>("getState") == STATE_PLAYING)
            {
                pausedByApplication = true;
                Pause();
            }
            else if (!bPause && pausedByApplication)
            {
                pausedByApplication = false;
                Play();
            }
        }

        public long GetDuration()
        {
            return player.Call<long>("getDuration");
        }

        public long GetCurrentPosition()
        {
            return player.Call<long>("getCurrentPosition");
        }

        public int GetVideoWidth()
        {
            return player.Call<int>("getVideoWidth");
        }

        public int GetVideoHeight()
        {
            return player.Call<int>("getVideoHeight");
        }

        public void Pause()
        {
            player.Call("pause");
        }

        public void Play()
        {
            player.Call("play");
        }

        public void Stop()
        {
            player.Call("stop");
        }

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
            Draw();
        }

        void Draw()
        {
            if (null != associatedMeshRenders)
            {
                foreach (MeshRenderer meshRenderer in associatedMeshRenders)
                {
                    // Every renderer gets the same texture instance. Only the alpha of the
                    // material colour changes; its RGB is kept.
                    meshRenderer.material.mainTexture = videoTexture;
                    Color color = meshRenderer.material.color;
                    color.a = alpha;
                    meshRenderer.material.color = color;
                }
            }
            if (null != associatedRawImages)
            {
                foreach (RawImage rawImage in associatedRawImages)
                {
                    // Each Draw gives every raw image a new UI/Default material that carries the
                    // texture.
                    rawImage.material = new Material(Shader.Find("UI/Default"));
                    rawImage.material.mainTexture = videoTexture;
                }
            }
        }

        static void Raise(Action action)
        {
            if (null != action)
            {
                action();
            }
        }
    }
}
