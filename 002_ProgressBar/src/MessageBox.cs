/*
 * Sets up the static MessageBoxManager with this scene's UIRoot and turns Escape into a
 * double-press quit. The first press shows a one-second toast and records its time, and a quick
 * second press quits. The dialog helpers and click handlers wrap MessageBoxManager.Show with a
 * one-button Ok style or an Ok-and-Cancel style and log which button answered.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour
{

    public UIRoot uiRoot;
    /// <summary>
    /// Starts at -1 so the first press computes Time.time + 1, which is at least 1 second, and so
    /// can never quit.
    /// </summary>
    private float doubleClickStart = -1;

    void Awake()
    {
        MessageBoxManager.Init(uiRoot);
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A second Escape within 0.3 seconds of the toast quits.
            if ((Time.time - doubleClickStart) < 0.3f)
            {
                Application.Quit();

                this.doubleClickStart = -1;
        }
            else
            {
                // Example: with the toast at 5.0 s, a press at 5.2 s gives 0.2 and quits; a press
                // at 5.5 s gives 0.5, so the toast shows again and the window restarts.
                this.ShowToast("再按一次退出影院", 1f);
               this. doubleClickStart = Time.time;

        }
        }
    }


 

    /**
    * 以气泡方式展示弹框，气泡会自动消失
    * msg 现在文本
    * showTime 展示时间
    */
    public void ShowToast(string msg, float showTime)
    {
        MessageBoxManager.ShowToast(msg, showTime);
    }

    /**
    * 根据指定参数显示弹框
    * msg 现在文本
    * MessageBoxEnum.OnReceiveMessageBoxResult 传递的回调函数
    */
    private void ShowOneButtonDialog(string msg, MessageBoxEnum.OnReceiveMessageBoxResult OnOneButtonCallback)
    {
        MessageBoxManager.Show(msg, MessageBoxEnum.Style.Ok, OnOneButtonCallback);
    }

    /**
    * 根据指定参数显示弹框
    * msg 现在文本
    * MessageBoxEnum.OnReceiveMessageBoxResult 传递的回调函数
    */
    private void ShowTwoButtonDialog(string msg, MessageBoxEnum.OnReceiveMessageBoxResult OnTwoButtonCallback)
    {
        MessageBoxManager.Show(msg, MessageBoxEnum.Style.OkAndCancel, OnTwoButtonCallback);
    }

    /**
     * 单纯的弹框
     * 不需一个点击事件处理数据，处理简单数据的逻辑
     */
    void OnOneClickHandler(GameObject o)
    {
        MessageBoxManager.Show("再按一次退出播放器！", MessageBoxEnum.Style.Ok, OnOneCallback);
    }

    void OnMoreClickHandler(GameObject o)
    {
        MessageBoxManager.Show("这是多行文本提示框\n显示“是”和“否”按钮！", MessageBoxEnum.Style.OkAndCancel, OnMoreCallback);
    }

    /**
     * 单纯的弹框回调
     * 不需一个点击事件处理数据，处理简单数据的逻辑
     */
    void OnOneCallback(MessageBoxEnum.Result result)
    {
        Debug.Log("单行文本提示框回调函数");
    }

    /**
     * 带回调的弹框
     * 需一个点击事件处理数据，处理复杂数据的逻辑
     */
    void OnMoreCallback(MessageBoxEnum.Result result)
    {
        // Any result other than Ok, including Cancel, takes the second branch.
        if (result == MessageBoxEnum.Result.Ok)
        {
            Debug.Log("您点击了是按钮！");
        }
        else
        {
            Debug.Log("您点击了否按钮！");
        }
    }

}
