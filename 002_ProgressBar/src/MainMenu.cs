/*
 * Drives one desktop's main menu. It wires click handlers to the category buttons, the
 * recent-video and recent-app tiles and the desktop controls, and sends each click on to the
 * parent Desktop or to DesktopManager. The desktop's index comes from its parent's name. If that
 * index is the main desktop's, the setup, new-desktop, sound and quit buttons are live; otherwise
 * only the close-screen button is. Show fills the recent tiles: videos are fetched one by one from
 * a web API and their icons downloaded, and apps are resolved through an Android helper into a
 * name and a local icon file. Both lists are read from RecentMgr by position, in step with the
 * tile arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using U3D.Threading.Tasks;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject m_App;
    [SerializeField]
    private GameObject m_Game;

    [SerializeField]
    private GameObject m_Movie;

    [SerializeField]
    private GameObject m_Photo;
    #region

    [SerializeField]
    private Transform[] m_RecentVideo;
    [SerializeField]
    private Transform[] m_RecentApp;
    #endregion

    #region
    [Header("主界面功能按钮")]
    [SerializeField]
    private GameObject m_SetupBtn;//配置按钮
    [SerializeField]
    private GameObject m_CopyBtn;//新建桌面按钮
    [SerializeField]
    private GameObject m_SoundBtn;//语音 按钮
    [Tooltip("关闭程序")]
    [SerializeField]
    private GameObject m_CloseAppBtn;//退出应用按钮
    #endregion

    #region 通用按钮,主界面副界面都有的按钮
    [Header("副界面功能按钮")]
    [Tooltip("关闭屏幕按钮")]
    [SerializeField]
    private GameObject m_CloseScreenBtn;//关闭页面按钮
    #endregion

    #region 滑动切换桌面按钮

    [Header("通用功能按钮")]
    [Tooltip("向左移动")]
    [SerializeField]
    private GameObject m_SwapLeft;
    [Tooltip("向右移动")]
    [SerializeField]
    private GameObject m_SwapRight;

    #endregion

    #region
    private Desktop m_Desktop;
    private RecentMgr m_RecentMgr;
    #endregion
    /// <summary>
    /// Reads only the last character of the parent's name, so that name must end in one digit; a
    /// parent named "Desktop3" gives 3.
    /// </summary>
    private int DesktopIndex
    {
        get
        {
            string name = this.transform.parent.name;
            return int.Parse(name.Substring(name.Length - 1, 1));
        }
    }
    private void Awake()
    {
        // Looked up in Awake so the ID lists are ready before Start or Show reads them.
        m_RecentMgr = GameObject.Find("RecentMgr").GetComponent<RecentMgr>();
       
    }
 

    private void Start()
    {
        // These handlers are set with =, which replaces any handler already on that listener; the
        // controls further down add theirs with +=.
        EventTriggerListener.Get(m_App).onClick = OnAppClick;
        EventTriggerListener.Get(m_Game).onClick = OnGameClick;
        EventTriggerListener.Get(m_Movie).onClick = OnMovieClick;
        EventTriggerListener.Get(m_Photo).onClick = OnPhotoClick;
        for (int i = 0, max = m_RecentVideo.Length; i < max; i++)
        {
            EventTriggerListener.Get(m_RecentVideo[i]).onClick = OnRecentVideoClick;
        }
        for (int i = 0, max = m_RecentApp.Length; i < max; i++)
        {
            EventTriggerListener.Get(m_RecentApp[i]).onClick = OnRecentAppClick;
        }
        EventTriggerListener.Get(m_SwapLeft).onClick += OnSwapLeft;
        EventTriggerListener.Get(m_SwapRight).onClick += OnSwapRight;

        // The main desktop gets the global controls. The others get only a close button, and each
        // branch hides the other's button group through its parent.
        if (DesktopManager.MainDesktopIndex == DesktopIndex)
        {
            m_CloseScreenBtn.transform.parent.gameObject.SetActive(false);
            EventTriggerListener.Get(m_SetupBtn).onClick += OnSetupClick;
            EventTriggerListener.Get(m_CopyBtn).onClick += OnCopyClick;
            EventTriggerListener.Get(m_SoundBtn).onClick += OnSoundClick;
            EventTriggerListener.Get(m_CloseAppBtn).onClick += OnCloseAppClick;
        }
        else
        {
            m_CloseAppBtn.transform.parent.gameObject.SetActive(false);
            EventTriggerListener.Get(m_CloseScreenBtn).onClick += OnCloseScreenClick;
        }
        // Set last in Start; every handler that uses it runs on a later click.
        m_Desktop = this.transform.parent.GetComponent<Desktop>();
    }
    /// <summary>
    /// 点击最近视频，开始播放
    /// </summary>
    /// <param name="go"></param>
    /// <param name="eventData"></param>
    private void OnRecentVideoClick(GameObject go, PointerEventData eventData)
    {
        // The number from the tile's name indexes RecentVideoID, so each tile's name must map to a
        // valid position in that array.
        int id = Helper.SubEndNum(go.name);
        Debug.Log("点击了最近视频:" + id);
        int rowID = m_RecentMgr.RecentVideoID[id];
        AppShortcutRow enRow = Singleton<AppShortcutTableManager>.Instance.GetItem(rowID);

        ProgramInfo info = new ProgramInfo();
        info.programId = enRow.program_id;
        info.name = enRow.video_name;

        m_Desktop.ShowMovie(enumType.MENU_TYPE.None, info);
    }
    /// <summary>
    /// 点击最近应用,打开应用并切换视角
    /// </summary>
    /// <param name="go"></param>
    /// <param name="eventData"></param>
    private void OnRecentAppClick(GameObject go, PointerEventData eventData)
    {
        int id = Helper.SubEndNum(go.name);
        Debug.Log("点击了最近应用:" + id);
        int rowID = m_RecentMgr.RecentAppID[id];
        AppShortcutRow enRow = Singleton<AppShortcutTableManager>.Instance.GetItem(rowID);

        // An app that is already open is neither reopened nor brought into view.
        if (OpenAppList.Instance.IsOpen(enRow.package_name))
        {
            Debug.Log("已打开应用:" + enRow.package_name);
            return;
        }
        OpenAppList.Instance.OpenApp(enRow.package_name);
        AppInfo info = new AppInfo();
        info.PackageName = enRow.package_name;
        info.Name = enRow.video_name;
        m_Desktop.ChangeSelect(enumType.CONTENT_TYPE.APP);
        m_Desktop.ShowAppScreen(enumType.MENU_TYPE.None, info.PackageName);
    }
    #region
    private void OnAppClick(GameObject go, PointerEventData eventData)
    {
        m_Desktop.ChangeSelect(enumType.CONTENT_TYPE.APP);
        m_Desktop.ShowAppMenu(enumType.MENU_TYPE.LocalAPP);
    }
    #region 根据视频获得图标的路径
    /// <summary>
    /// Puts the name unchanged into a fixed folder path as a .png file name, so "abc" becomes
    /// ".../abc.png".
    /// </summary>
    private string ToVideoIconPath(string name)
    {
        return string.Format("/sdcard/dorteren/vrsystem/videoicon/{0}.png", name);
    }
    #endregion
    private void OnGameClick(GameObject go, PointerEventData eventData)
    {
        m_Desktop.ChangeSelect(enumType.CONTENT_TYPE.GAME);
        m_Desktop.ShowAppMenu(enumType.MENU_TYPE.LocalGame);
    }
    private void OnMovieClick(GameObject go, PointerEventData eventData)
    {
        m_Desktop.ChangeSelect(enumType.CONTENT_TYPE.MOVIE);
        m_Desktop.ShowVideoMenu(enumType.MENU_TYPE.VooleVideo);
    }
    private void OnPhotoClick(GameObject go, PointerEventData eventData)
    {
        // Uses the same already-open guard as the recent-app tiles.
        string packageName = "com.android.gallery3d";
        if (OpenAppList.Instance.IsOpen(packageName))
        {
            Debug.Log("已打开应用:" + packageName);
            return;
        }
        OpenAppList.Instance.OpenApp(packageName);
        m_Desktop.ChangeSelect(enumType.CONTENT_TYPE.PHOTO);
        m_Desktop.ShowAppScreen(enumType.MENU_TYPE.None, "com.android.gallery3d");
    }
    //配置按钮
    private void OnSetupClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击配置按钮");
    }
    //创建按钮
    private void OnCopyClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击新建桌面按钮");
        DesktopManager.Instance.AddDesktop();
    }
    //声音按钮
    private void OnSoundClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击语音按钮");
    }
    /// <summary>
    /// 结束整个软件的运行，退回悟空界面，并且结束自己
    /// </summary>
    /// <param name="go"></param>
    /// <param name="eventData"></param>
    private void OnCloseAppClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("关闭程序");
        // The service is told to quit before the Unity application itself ends.
        DorterenService.QuitVRRom();
        Application.Quit();
    }

    #endregion
    #region 桌面影藏切换处理
    private void OnCloseScreenClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击删除桌面按钮");
        // Removal happens only while more than one desktop is shown, so the last visible desktop
        // can't be closed.
        if (1 < DesktopManager.Instance.ShowCount)
        {
            DesktopManager.Instance.RemoveDesktop(DesktopIndex);
        }
    }
    #endregion

    #region 桌面移动功能

    private void OnSwapLeft(GameObject go, PointerEventData eventData)
    {
        Debug.Log("向左移动");
        // Passes this desktop's own index so the manager knows which desktop to move.
        DesktopManager.Instance.SwipeLeft(DesktopIndex);
    }

    private void OnSwapRight(GameObject go, PointerEventData eventData)
    {
        Debug.Log("向右移动");
        DesktopManager.Instance.SwipeRight(DesktopIndex);
    }
    #endregion

    #region
    /// <summary>
    /// Both loaders start together and run on their own; neither waits for the other.
    /// </summary>
    public void Show()
    {
        StartCoroutine(LoadVideoProcess());
        StartCoroutine(LoadAppProcess());


    }
    #region 加载近期应用
    private IEnumerator LoadAppProcess()
    {
        // isDone is shared between the callbacks and the WaitUntil below, so apps are loaded
        // strictly one at a time.
        bool isDone = false;//拿到应用数据是否结束
        for (int i = 0, max = m_RecentMgr.RecentAppID.Length; i < max; i++)
        {
            isDone = false;
            AppShortcutRow info = Singleton<AppShortcutTableManager>.Instance.GetItem(m_RecentMgr.RecentAppID[i]);
            string savePath = AppMenu.ToAppIconPath(info.package_name);
            // The result callback is moved onto the main thread before it touches Unity objects or
            // starts coroutines.
            AndroidHelper.GetAppNameAndIcon(info.package_name, savePath, ( string err, string data) =>
            {
                Task.RunInMainThread(() =>
                {
                    if (!string.IsNullOrEmpty(err))
                    {
                        // On error the loop moves on and this tile keeps whatever it showed
                        // before.
                        Debug.LogError("SI 加载应用名和图标失败:" + info.package_name + " " + i);
                        isDone = true;
                        return;
                    }
                    Debug.Log("获得图片地址:" + data);
                    // data is split on '|' into name and icon path, so "Foo|/path/icon.png" gives
                    // the label "Foo" and that file.
                    string[] spl = data.Split('|');
                    // i is still the current index here because the loop can't advance until
                    // isDone is set, so RecentAppID must not be longer than m_RecentApp.
                    StartCoroutine(LoadProcess(m_RecentApp[i], spl[0], spl[1], () =>
                    {
                        isDone = true;
                    }));
                });
            });

            yield return new WaitUntil(() =>
            {
                return isDone;
            });
        }

    }

    private IEnumerator LoadProcess(Transform root, string name, string iconPath, System.Action cb)
    {
        Text label = root.Find("Text").GetComponent<Text>();
        label.text = Helper.ToShortName(name);
        RawImage image = root.Find("Image").GetComponent<RawImage>();

        string finalPath = "file://" + iconPath;
        WWW iRequest = new WWW(finalPath);
        yield return iRequest;
        image.texture = iRequest.texture;
        iRequest.Dispose();
        // Calling cb sets isDone, which releases LoadAppProcess to load the next app.
        cb();
    }
    #endregion
    #region 加载近期视频
    private IEnumerator LoadVideoProcess()
    {

        //首先把所有想要提供的视频全部影藏
        for (int i = 0, max = m_RecentVideo.Length; i < max; i++)
        {
            m_RecentVideo[i].gameObject.SetActive(false);
        }
        for (int i = 0, max = m_RecentVideo.Length; i < max; i++)
        {
            // The loop is bounded by the tile count and indexes RecentVideoID, so that array must
            // be at least as long as m_RecentVideo.
            int rowID = m_RecentMgr.RecentVideoID[i];
            AppShortcutRow enRow = Singleton<AppShortcutTableManager>.Instance.GetItem(rowID);

            WWWForm request = new WWWForm();
            request.AddField("id", enRow.program_id);

            string requestErr = null;
            string requestData = null;
            // Yielding on StartCoroutine waits until the request ends; the callback copies its
            // error and body into the locals checked next.
            yield return StartCoroutine(NewVideoInfo.RequestProcess("http://www.dorteren.com/api/gameapi/movieonlinecontent", request, (string err, string data) =>
            {
                requestErr = err;
                requestData = data;
            }));
            if (!string.IsNullOrEmpty(requestErr))
            {
                Debug.LogError("LVP 获取电影信息出错:" + requestErr);
                continue;
            }

            // Expects a JSON body with the icon URL at data.cont.icon.
            JsonData jData = JsonMapper.ToObject(requestData)["data"];
            JsonData jLogoUrl = jData["cont"]["icon"];

            WWW iRequest = new WWW(jLogoUrl.ToString());
            yield return iRequest;
            // An empty download counts as a failure even with no error text, and is then logged
            // with an empty message.
            if (!string.IsNullOrEmpty(iRequest.error) || iRequest.size == 0)
            {
                string err = string.IsNullOrEmpty(iRequest.error) ? string.Empty : iRequest.error;
                Debug.LogError("LVP 获取电影信息出错:" + err);
                iRequest.Dispose();
                continue;
            }
            Transform go = m_RecentVideo[i];
            go.gameObject.SetActive(true);
            go.GetComponent<RawImage>().texture = iRequest.texture;
            go.Find("Text").GetComponent<Text>().text = Helper.ToShortName(enRow.video_name);
            // Disposed only after its texture has been assigned to the tile.
            iRequest.Dispose();

        }

    }

    #endregion
    #endregion
}
