/*
 * Provides a static entry point for dialogs and toasts on one shared MessageBoxPanel.
 * MessageBoxEnum carries the button styles, the results and the callback type handed to the panel.
 * Init must store the UIRoot before the first Show or ShowToast, because the panel is parented
 * under it when it is created. Show and ShowToast both load the MessageBoxPanel prefab from
 * Resources, instantiate it, place it under the UIRoot and cache its component; later calls reuse
 * the cached panel and only activate it before passing the request on.
 */
using UnityEngine;

public class MessageBoxEnum
{
    public enum Style { Ok, OkAndCancel }
    public enum Result { Ok, Cancel }
    public delegate void OnReceiveMessageBoxResult(Result result);
}

public class MessageBoxManager
{
    private static UIRoot uiRoot;

    private static MessageBoxPanel messageBoxPanel;

    /** 为了让使用者调用弹框的时候更简单，此脚本中使用静态属性 */
    public MessageBoxManager()
    {

    }

    public static void Init(UIRoot uiRoot)
    {
        MessageBoxManager.uiRoot = uiRoot;
    }

    /**
     * msg 弹框展示文本
     * style 弹框按钮样式
     * callback 点击弹框按钮后的回调事件
     */
    public static void Show(string msg, MessageBoxEnum.Style style, MessageBoxEnum.OnReceiveMessageBoxResult callback)
    {
        // If the prefab is missing from Resources, nothing is cached, the call shows nothing, and
        // the next call tries to load it again.
        if (messageBoxPanel == null)
        {
            // 加载MessageBoxPanel
            GameObject messageBoxPanelPrefab = Resources.Load<GameObject>("MessageBoxPanel");
            if (messageBoxPanelPrefab != null)
            {
                // 实例化MessageBoxPanel
                GameObject messageBoxPanelObj = GameObject.Instantiate(messageBoxPanelPrefab);

                if (messageBoxPanelObj != null)
                {
                    // 设置其父物体节点为 UIRoot 的子节点
                    messageBoxPanelObj.transform.parent = uiRoot.transform;

                    // 初始化坐标系，由于预设体被修改过，需要改回原始预设体的坐标系，
                    messageBoxPanelObj.transform.localPosition = new Vector3(0f, -200f, 2000);
                    // Position and scale are fixed values relative to the UIRoot, giving a panel
                    // enlarged five times and set 200 units down at depth 2000.
                    messageBoxPanelObj.transform.localScale = new Vector3(5, 5, 1);



                    messageBoxPanel = messageBoxPanelObj.GetComponent<MessageBoxPanel>();
                }
            }
        }

        if (messageBoxPanel != null)
        {
            // 覆盖整个NGui类用来激活活失活对象
            // 在Unity 4.3版本中，新建和原来的调用方式报错：gameObject.SetActive(true); 
            NGUITools.SetActive(messageBoxPanel.gameObject, true);
            messageBoxPanel.ShowMessageBox(msg, style, callback);

        }
    }
    public static void ShowToast(string msg, float showTime)
    {
        if (messageBoxPanel == null)
        {
            // 加载MessageBoxPanel
            GameObject messageBoxPanelPrefab = Resources.Load<GameObject>("MessageBoxPanel");
            if (messageBoxPanelPrefab != null)
            {
                // 实例化MessageBoxPanel
                GameObject messageBoxPanelObj = GameObject.Instantiate(messageBoxPanelPrefab);

                if (messageBoxPanelObj != null)
                {
                    // 设置其父物体节点为 UIRoot 的子节点
                    messageBoxPanelObj.transform.parent = uiRoot.transform;

                    // 初始化坐标系，由于预设体被修改过，需要改回原始预设体的坐标系，
                    messageBoxPanelObj.transform.localPosition = new Vector3(0f, -200f, 2000);
                    messageBoxPanelObj.transform.localScale = new Vector3(5, 5, 1);

                    // ShowToast builds the panel the same way as Show, so whichever runs first
                    // creates the one instance that both reuse.
                    messageBoxPanel = messageBoxPanelObj.GetComponent<MessageBoxPanel>();
                }
            }
        }

        if (messageBoxPanel != null)
        {
            // 覆盖整个NGui类用来激活活失活对象
            // 在Unity 4.3版本中，新建和原来的调用方式报错：gameObject.SetActive(true); 
            NGUITools.SetActive(messageBoxPanel.gameObject, true);
            messageBoxPanel.ShowToast(msg, showTime);
        }


    }
}
