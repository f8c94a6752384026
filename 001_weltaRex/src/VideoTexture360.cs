/*
 * Plays a 360 video on mesh renderers through a MediaPlayerCtrl that receives Unity's lifecycle
 * messages from this component. Setup configures the player once, with inside geometry on and
 * transparency taken from the inspector, and turns its ready, start, end and error callbacks into
 * flags read by the IsVideo methods. Unlike VideoTexture it has no raw image targets, adds
 * SetAlpha, and starts playback through Resume instead of Play.
 */
namespace weltaRex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class VideoTexture360 : MonoBehaviour
    {
        public string        videoURL         = string.Empty;
        public bool          isTransparent    = false;
        public ColorSpace    colorSpace       = ColorSpace.Gamma;
        public MeshRenderer[] associatedMeshRenders     = null;

        MediaPlayerCtrl         mediaPlayerCtrl         = new MediaPlayerCtrl();

        bool isVideoReady = false;
        bool isVideoStart = false;
        bool isVideoEnd = false;
        bool isVideoError = false;

        /// <summary>
        /// Guards Setup so the player is configured only once, whether Setup is called early or
        /// from Start.
        /// </summary>
        bool alreadySetup = false;
        
        internal void Setup()
        {
            if (alreadySetup)
            {
                return;
            }

            mediaPlayerCtrl.targetMediaPath         = videoURL;
            mediaPlayerCtrl.isTransparent           = isTransparent;
            // Inside geometry is on here, while VideoTexture sets it off; transparency comes from
            // the inspector field.
            mediaPlayerCtrl.isInsideGeometry        = true;
            mediaPlayerCtrl.colorSpace              = colorSpace;
            mediaPlayerCtrl.associatedMeshRenders   = associatedMeshRenders;
            // Each callback only sets its flag; nothing in this class clears one, so once true it
            // stays true.
            mediaPlayerCtrl.OnReady                 = () => { this.isVideoReady = true; };
            mediaPlayerCtrl.OnStart                 = () => { this.isVideoStart = true; };
            mediaPlayerCtrl.OnEnd                   = () => { this.isVideoEnd = true; };
            mediaPlayerCtrl.OnError                 = () => { this.isVideoError = true; };
            mediaPlayerCtrl.Setup();

            alreadySetup = true;
        }

        void Start()
        {
            // Setup runs before the player starts; a second call after an early Setup returns at
            // once.
            Setup();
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

        /// <summary>
        /// Resume makes the same Play call on the player that VideoTexture.Play makes.
        /// </summary>
        public void Resume()
        {
            mediaPlayerCtrl.Play();
        }

        public void Stop()
        {
            mediaPlayerCtrl.Stop();
        }

        /// <summary>
        /// Forwards the alpha straight to the player, so the video can be faded along with other
        /// UI.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            mediaPlayerCtrl.SetAlpha(alpha);
        }
    }
}
