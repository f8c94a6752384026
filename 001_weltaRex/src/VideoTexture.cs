/*
 * Plays a flat video onto the given mesh renderers and raw images through a MediaPlayerCtrl,
 * forwarding Unity's Start, Update, OnDestroy and pause messages to it. Setup copies the inspector
 * fields into the player and hooks its ready, start, end and error callbacks to flags that callers
 * poll through the IsVideo methods. Setup takes effect once, whether another script calls it early
 * or Start calls it. Loading, position, length and playback controls pass straight through to the
 * player.
 */
namespace weltaRex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class VideoTexture : MonoBehaviour
    {
        public string        videoURL         = string.Empty;
        public ColorSpace    colorSpace       = ColorSpace.Gamma;
        public MeshRenderer[] associatedMeshRenders      = null;
        public RawImage[] associatedRawImages = null;

        MediaPlayerCtrl         mediaPlayerCtrl         = new MediaPlayerCtrl();

        bool isVideoReady = false;
        bool isVideoStart = false;
        bool isVideoEnd = false;
        bool isVideoError = false;

        /// <summary>
        /// Guards Setup so the fields and callbacks are applied only once, even when Setup runs
        /// before Start.
        /// </summary>
        bool alreadySetup = false;
        
        internal void Setup()
        {
            if (alreadySetup)
            {
                return;
            }

            mediaPlayerCtrl.targetMediaPath         = videoURL;
            // Not transparent and not inside geometry, whereas VideoTexture360 turns inside
            // geometry on.
            mediaPlayerCtrl.isTransparent           = false;
            mediaPlayerCtrl.isInsideGeometry        = false;
            mediaPlayerCtrl.colorSpace              = colorSpace;
            mediaPlayerCtrl.associatedMeshRenders   = associatedMeshRenders;
            mediaPlayerCtrl.associatedRawImages = associatedRawImages;
            // Each callback only sets its flag; nothing in this class clears one, so once true it
            // stays true for this component.
            mediaPlayerCtrl.OnReady                 = () => { this.isVideoReady = true; };
            mediaPlayerCtrl.OnStart                 = () => { this.isVideoStart = true; };
            mediaPlayerCtrl.OnEnd                   = () => { this.isVideoEnd = true; };
            mediaPlayerCtrl.OnError                 = () => { this.isVideoError = true; };
            mediaPlayerCtrl.Setup();

            alreadySetup = true;
        }

        void Start()
        {
            Setup();
            // Setup is called first so the player is configured before it starts; if another
            // script already ran Setup, the guard makes this call do nothing.
            mediaPlayerCtrl.Start();
        }
        
        void Update()
        {
            mediaPlayerCtrl.Update();
        }
        
        void OnDestroy()
        {
            mediaPlayerCtrl.OnDestroy();
        }

        void OnApplicationPause(bool bPause)
        {
            mediaPlayerCtrl.OnApplicationPause(bPause);
        }
        
        public void LoadVideo(string pathName, bool autoPlay = true)
        {
            mediaPlayerCtrl.Load(pathName, autoPlay);
        }

        public long GetVideoLength()
        {
            return mediaPlayerCtrl.GetDuration();
        }
        
        public long GetVideoCurrentTime()
        {
            return mediaPlayerCtrl.GetCurrentPosition();
        }
        

        public int GetVideoWidth()
        {
            return mediaPlayerCtrl.GetVideoWidth();
        }
        
        public int GetVideoHeight()
        {
            return mediaPlayerCtrl.GetVideoHeight();
        }
        
        public bool IsVideoReady()
        {
            return isVideoReady;
        }

        public bool IsVideoStart()
        {
            return isVideoStart;
        }
        
        public bool IsVideoEnd()
        {
            return isVideoEnd;
        }

        public bool IsVideoError()
        {
            return isVideoError;
        }

        public void Pause()
        {
            mediaPlayerCtrl.Pause();
        }

        public void Play()
        {
            mediaPlayerCtrl.Play();
        }

        public void Stop()
        {
            mediaPlayerCtrl.Stop();
        }
    }
}
