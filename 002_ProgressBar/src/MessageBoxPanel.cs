/*
 * Shows a box whose OK and Cancel clicks, wired once in Awake, both go through Close. Close hides
 * the box and passes the result to the callback from the latest ShowMessageBox. A separate toast
 * shows for a given time and is hidden by a delayed Invoke.
 */
using UnityEngine;

/// <summary>
/// 弹框面板 (NGUI prefab "MessageBoxPanel"): a message box with OK or OK and Cancel, and a toast that
/// hides itself after its time.
/// </summary>
public class MessageBoxPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Box;
    [SerializeField]
    private UILabel m_Message;
    [SerializeField]
    private GameObject m_OkButton;
    [SerializeField]
    private GameObject m_CancelButton;
    [SerializeField]
    private GameObject m_Toast;
    [SerializeField]
    private UILabel m_ToastLabel;

    private MessageBoxEnum.OnReceiveMessageBoxResult m_Callback;

    void Awake()
    {
        UIEventListener.Get(m_OkButton).onClick = go => Close(MessageBoxEnum.Result.Ok);
        UIEventListener.Get(m_CancelButton).onClick = go => Close(MessageBoxEnum.Result.Cancel);
    }

    public void ShowMessageBox(string msg, MessageBoxEnum.Style style, MessageBoxEnum.OnReceiveMessageBoxResult callback)
    {
        m_Callback = callback;
        m_Message.text = msg;
        // Cancel is shown only for OkAndCancel; every other style leaves only OK.
        m_CancelButton.SetActive(style == MessageBoxEnum.Style.OkAndCancel);
        m_Box.SetActive(true);
    }

    public void ShowToast(string msg, float showTime)
    {
        m_ToastLabel.text = msg;
        m_Toast.SetActive(true);
        // Cancelling first makes a second toast restart the timer, so the earlier toast's pending
        // hide can't cut the new one short.
        CancelInvoke("HideToast");
        Invoke("HideToast", showTime);
    }

    void HideToast()
    {
        m_Toast.SetActive(false);
    }

    void Close(MessageBoxEnum.Result result)
    {
        m_Box.SetActive(false);
        MessageBoxEnum.OnReceiveMessageBoxResult callback = m_Callback;
        // Cleared before the call, so a callback that opens a new box keeps its own callback, and
        // a second click calls nothing.
        m_Callback = null;
        if (callback != null)
        {
            callback(result);
        }
    }
}
