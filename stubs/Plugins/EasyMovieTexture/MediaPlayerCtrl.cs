// Stand-in of the Easy Movie Texture asset's MediaPlayerCtrl component (global namespace; part 001
// has its own, unrelated weltaRex.MediaPlayerCtrl), over the shared decoder stand-in
// (StandIn.Video.MediaDecoder). A plain file name is read under Application.streamingAssetsPath,
// "file://" and http(s) URLs as they are. Once the header is read, a video texture (a Texture2D
// named after the file, sized from the header) becomes the mainTexture of the renderers of
// m_TargetMaterial. The callbacks run on the main thread from Update: ready (then play when
// m_bAutoPlay), first frame once playback runs, end, and error for a missing or unreadable file.
// IsCheckInternet holds while a network video is loaded (CheckInternet.cs watches the network then).
using System;
using System.IO;
using StandIn.Video;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{

    /// <summary>The values of Android's MediaPlayer error codes.</summary>
    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK = 200,
        MEDIA_ERROR_IO = -1004,
        MEDIA_ERROR_MALFORMED = -1007,
        MEDIA_ERROR_TIMED_OUT = -110,
        MEDIA_ERROR_UNSUPPORTED = -1010,
        MEDIA_ERROR_SERVER_DIED = 100,
        MEDIA_ERROR_UNKNOWN = 1,
    }

    public delegate void VideoReady();
    public delegate void VideoEnd();
    public delegate void VideoFirstFrameReady();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoFirstFrameReady OnVideoFirstFrameReady;
    public VideoError OnVideoError;

    public string m_strFileName;
    public GameObject[] m_TargetMaterial;
    public bool m_bAutoPlay = true;

    readonly MediaDecoder decoder = new MediaDecoder();
    [NonSerialized] MediaDecoder.State seen = MediaDecoder.State.Idle;
    [NonSerialized] bool firstFrame;
    [NonSerialized] Texture2D videoTexture;

    public bool IsCheckInternet { get; private set; }

    void Start()
    {
        if (!string.IsNullOrEmpty(m_strFileName) && decoder.Current == MediaDecoder.State.Idle) Load(m_strFileName);
    }

    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        IsCheckInternet = strFileName.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || strFileName.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        firstFrame = false;
        seen = MediaDecoder.State.Loading;
        decoder.Load(strFileName.Contains("://") ? strFileName : Path.Combine(Application.streamingAssetsPath, strFileName));
    }

    public void Play() { decoder.Play(); }
    public void Pause() { decoder.Pause(); }
    public void Stop() { decoder.Stop(); }

    public void UnLoad()
    {
        decoder.Unload();
        IsCheckInternet = false;
        videoTexture = null;
    }

    public int GetDuration() => (int)decoder.DurationMs;
    public int GetSeekPosition() => (int)decoder.PositionMs;
    public void SeekTo(int iSeek) { decoder.SeekTo(iSeek); }
    public void SetVolume(float fVolume) { }
    public void SetBrightness(float fBrightness) { }

    void Update()
    {
        MediaDecoder.State state = decoder.Current;
        if (state == seen) return;
        seen = state;
        switch (state)
        {
            case MediaDecoder.State.Ready:
                string path = decoder.Path;
                videoTexture = new Texture2D(decoder.Width, decoder.Height)
                {
                    name = Path.GetFileNameWithoutExtension(Uri.TryCreate(path, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : path),
                };
                foreach (GameObject target in m_TargetMaterial ?? new GameObject[0])
                {
                    Renderer r = target != null ? target.GetComponent<Renderer>() : null;
                    if (r != null) r.material.mainTexture = videoTexture;
                }
                OnReady?.Invoke();
                if (m_bAutoPlay) Play();
                break;
            case MediaDecoder.State.Playing:
                if (firstFrame) break;
                firstFrame = true;
                OnVideoFirstFrameReady?.Invoke();
                break;
            case MediaDecoder.State.End:
                OnEnd?.Invoke();
                break;
            case MediaDecoder.State.Error:
                Debug.Log("MediaPlayerCtrl error: " + decoder.ErrorText);
                bool malformed = decoder.ErrorText != null && decoder.ErrorText.StartsWith("not an MP4", StringComparison.Ordinal);
                OnVideoError?.Invoke(MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN, malformed ? MEDIAPLAYER_ERROR.MEDIA_ERROR_MALFORMED : MEDIAPLAYER_ERROR.MEDIA_ERROR_IO);
                break;
        }
    }
}
