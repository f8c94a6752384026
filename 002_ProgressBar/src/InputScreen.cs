/*
 * Shows an on-screen input pad whose image is a screen-sized texture filled by an external
 * input-method service, and fades it in and out as that input method opens and closes. Start
 * builds the texture, hands it to the service, shows it in m_Display and registers OnIMEEnable as
 * the open/close callback. On open, the component moves itself under the gazed app screen's input
 * node, records that screen's display ID and starts a per-frame coroutine that redraws the input.
 * Pointer enter and exit on the display set m_IsFocused, which decides whether updates for the
 * recorded ID are forwarded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class InputScreen : MonoBehaviour
{
    public const string cName = "InputScreen";
	
    [SerializeField]
    private Transform m_PadRoot;
    [SerializeField]
    private RawImage m_Display;
    private Texture2D m_Texture;
    [SerializeField]
    private float m_FadeTime = 0.4f;
    [SerializeField]
    private float m_EndPosZ = 0.6f;
    private Coroutine m_DrawScreenProcess;
    private bool m_IsFocused;
	
    /// <summary>
    /// -1 means no screen holds input focus; OnIMEEnable sets it on open and resets it on close.
    /// </summary>
    private int m_FoucusDisplayID = -1;
	
    public bool IsShowInput { get; private set; }
    private void Start()
    {
        EventTriggerListener.Get(m_Display.transform).onEnter += OnEnter;
        EventTriggerListener.Get(m_Display.transform).onExit += OnExit;

        // The pad starts inactive, transparent and at m_EndPosZ, the depth the close animation
        // returns to, so every open animates from the same state.
        m_PadRoot.gameObject.SetActive(false);
        CanvasGroup cGroup = m_PadRoot.GetComponent<CanvasGroup>();
        cGroup.alpha = 0;
        m_PadRoot.transform.localPosition = Helper.CopyPosZ(m_PadRoot.transform.localPosition, m_EndPosZ);
        Debug.Log("初始化InputScreen");

        DorterenService.Init();
        int w = Screen.width;
        int h = Screen.height;
        // The same w and h go to StartInputMethod, so the texture and the service agree on size.
        m_Texture = new Texture2D(w, h, TextureFormat.RGBA32, false);
        m_Texture.filterMode = FilterMode.Bilinear;
        m_Texture.wrapMode = TextureWrapMode.Clamp;
        DorterenService.StartInputMethod(m_Texture, w, h);
        m_Display.texture = m_Texture;
        DorterenService.SetIMECallback(OnIMEEnable);
    }

    private void OnEnter(GameObject go, PointerEventData eventData)
    {
        m_IsFocused = true;
    }

    private void OnExit(GameObject go, PointerEventData eventData)
    {
        m_IsFocused = false;
        // Focus is handed back only when the pointer leaves onto something other than an app
        // screen; moving straight onto one leaves its focus alone.
        if (!IsEnterAppScreen(eventData))
        {
            DorterenService.BackFocus(m_FoucusDisplayID);
        }
    }

    /// <summary>
    /// An invalid raycast, with the pointer over nothing, counts as not entering an app screen.
    /// </summary>
    private bool IsEnterAppScreen(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.isValid)
        {
            GameObject go = eventData.pointerCurrentRaycast.gameObject;
            return go.transform.parent.name.Equals("AppScreen_PC");
        }
        return false;
    }

    /// <summary>
    /// Expects the current input module to be a GazeInputModule and the gazed object to be a direct
    /// child of an AppScreen.
    /// </summary>
    private AppScreen GetAppScreen()
    {
        var inputModule = EventSystem.current.currentInputModule as GazeInputModule;
        GameObject go = inputModule.GetCurrentGameObject();
        AppScreen appScreen = go.transform.parent.GetComponent<AppScreen>();
        return appScreen;
    }
    /// <summary>
    /// 当输入法开启/关闭时调用
    /// </summary>
    /// <param name="isEnable"></param>
    public void OnIMEEnable(bool isEnable)
    {
        Debug.Log("OIE 输入法启动:" + isEnable);
        this.IsShowInput = isEnable;
        if (isEnable)
        {
            m_PadRoot.gameObject.SetActive(true);
            m_IsFocused = true;
            AppScreen appScreen = GetAppScreen();
            m_FoucusDisplayID = appScreen.DisplayID;
            //InputScreen的父节点应该是IMEInput，而不应该是AppScreen_PC。
            Transform appPCGo= appScreen.transform.parent.parent;
            // The IMEInput node is looked up by a number that SubEndNum takes from appPCGo's name.
            int num = Helper.SubEndNum(appPCGo.name, 1);
            Transform EditText = appPCGo.Find("IMEInput" + num );
            // With worldPositionStays false, the local layout is kept relative to the new parent.
            transform.SetParent(EditText,false);

            CanvasGroup cGroup = m_PadRoot.GetComponent<CanvasGroup>();
            // A fade-out still running would hide the pad when it completes.
            cGroup.DOKill();
            // The pad stays non-interactable until the fade-in ends, so it can't be clicked while
            // half visible.
            cGroup.alpha = 0;
            cGroup.interactable = false;
            cGroup.DOFade(1, m_FadeTime).OnComplete(()=> { cGroup.interactable = true; });
            m_PadRoot.DOLocalMoveZ(0, m_FadeTime);
            // The handle is kept so the close branch can stop this coroutine.
            m_DrawScreenProcess = StartCoroutine(DrawScreenProcess());
        }
        else
        {
            StopCoroutine(m_DrawScreenProcess);
            m_DrawScreenProcess = null;
            m_FoucusDisplayID = -1;
            m_PadRoot.DOLocalMoveZ(m_EndPosZ, m_FadeTime);
            CanvasGroup cGroup = m_PadRoot.GetComponent<CanvasGroup>();
            cGroup.interactable = false;
            // The pad is deactivated only when the fade ends, so the fade-out is seen.
            cGroup.DOFade(0, m_FadeTime).OnComplete(()=> { cGroup.interactable = true;m_PadRoot.gameObject.SetActive(false); });


        }
    }

    private IEnumerator DrawScreenProcess()
    {
        while (true)
        {
            // DrawInput runs once per frame at the end of the frame; UpdateInput is added only
            // while the input is shown and the pointer is over the display.
            yield return new WaitForEndOfFrame();
            DorterenService.DrawInput();
            if (this.IsShowInput && m_IsFocused)
            {
                DorterenService.UpdateInput(m_FoucusDisplayID);
            }
        }
    }
}
