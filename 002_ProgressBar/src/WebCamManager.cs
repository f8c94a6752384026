/*
 * Shows a rear camera feed on a RawImage in place of the scene's Skybox object; Update toggles
 * between them on each gamepad Back press. Play creates the WebCamTexture on first use and starts
 * it, and Stop halts it. Instance exposes the most recently awakened manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebCamManager : MonoBehaviour
{
    private WebCamTexture m_WebCamera;

    [SerializeField]
    private RawImage m_ShowTex;

    private GameObject m_Skybox;

    /// <summary>
    /// Set in Awake, so the last manager to awake replaces any earlier one.
    /// </summary>
    public static WebCamManager Instance
    {
        get;
        private set;
    }

    void Awake() 
    {
        Instance = this;
        m_Skybox = GameObject.Find("Skybox");
        // The feed starts hidden; only the Back-key toggle in Update shows it.
        m_ShowTex.gameObject.SetActive(false);
    }

    //分辨率。如果相机支持的话，Unity会选择最接近这个分辨率的那种来分配纹理。
    //屏幕宽
    //屏幕高
    //帧率。低频率能够降低系统负载，默认为60；
    void Init()
    {
	    // Returns without creating a texture when webcam permission is missing; Play then finds
	    // IsInit false and starts nothing.
	    if (!Application.HasUserAuthorization(UserAuthorization.WebCam))
	    {
		    Debug.Log("没有相机权限");
		    return;
	    }
        WebCamDevice[] devices = WebCamTexture.devices;
        for (int i = 0, maxDevice = devices.Length; i < maxDevice; i++)
        {
            WebCamDevice device = devices[i];
            // Front cameras are skipped; the loop does not break, so the last rear-facing device
            // wins, and the texture made for an earlier one is released.
            if(device.isFrontFacing)
            {
                continue;
            }
            if(m_WebCamera != null)
            {
                Destroy(m_WebCamera);
            }
            string name = device.name;
            // For example, on a 1920x1080 screen VR mode requests 960x1080 and otherwise
            // 1920x1080, both at 60 fps.
            int width = GvrViewer.Instance.VRModeEnabled ? Screen.width/2 : Screen.width;
            int height = Screen.height;
            m_WebCamera = new WebCamTexture(name, width, height, 60);
            m_ShowTex.texture = m_WebCamera;
            Debug.Log(string.Format("相机参数 过滤:{0} 帧率:{1}", m_WebCamera.filterMode, m_WebCamera.requestedFPS));
        }
    }

    /// <summary>
    /// Init is retried on each call while no texture exists, so a later Play can succeed once
    /// permission is granted or a rear camera appears.
    /// </summary>
    public void Play()
    {
        Debug.Log("开始摄像");
        if(!IsInit)
        {
            Init();
        }
        if(IsInit)
        {
            m_WebCamera.Play();
        }
    }

    /// <summary>
    /// True once Init has made a texture, which happens only when a rear-facing device exists.
    /// </summary>
    bool IsInit
    {
        get
        {
            return m_WebCamera != null;
        }
    }

    public void Stop()
    {
        Debug.Log("停止摄像");
        if(IsInit)
        {
            m_WebCamera.Stop();
        }
    }

    bool m_UseWebCamera;
    void Update()
    {
        // Each press flips m_UseWebCamera: turning it on hides the Skybox, shows the feed and
        // plays; turning it off restores the Skybox, hides the feed and stops.
        if(DorterenPadService.Instance.IsKeyDown(DorterenPadService.KeyCode.Back))
        {
            m_UseWebCamera = !m_UseWebCamera;
            if(m_UseWebCamera)
            {
                // With no Skybox object, the key does nothing either way, though the flag still
                // flips.
                if(m_Skybox != null)
                {
                    m_Skybox.SetActive(false);
                    m_ShowTex.gameObject.SetActive(true);
                    Play();
                }
            }
            else if(m_Skybox != null)
            {
                m_Skybox.SetActive(true);
                m_ShowTex.gameObject.SetActive(false);
                Stop();
            }
        }
    }
}
