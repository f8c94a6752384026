using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 桌面: one desktop of the launcher, showing one of its views at a time: home (MainMenu), the video
/// catalogue, the app menu, an app screen or the movie player.
/// </summary>
public class Desktop : MonoBehaviour
{
    [SerializeField]
    private MainMenu m_Home;
    [SerializeField]
    private VideoMenu m_VideoMenu;
    [SerializeField]
    private AppMenu m_AppMenu;
    [SerializeField]
    private AppScreen m_AppScreen;
    /// <summary>
    /// 电影视图 (VideoCtrlPanel and the screens) and its player
    /// </summary>
    [SerializeField]
    private GameObject m_Movie;
    [SerializeField]
    private VideoCtrl m_VideoCtrl;
    /// <summary>
    /// 选中标记, indexed by enumType.CONTENT_TYPE
    /// </summary>
    [SerializeField]
    private GameObject[] m_SelectFlags;

    void Start()
    {
        ShowHome();
    }

    private void ShowView(GameObject view)
    {
        m_Home.gameObject.SetActive(view == m_Home.gameObject);
        m_VideoMenu.gameObject.SetActive(view == m_VideoMenu.gameObject);
        m_AppMenu.gameObject.SetActive(view == m_AppMenu.gameObject);
        m_AppScreen.gameObject.SetActive(view == m_AppScreen.gameObject);
        m_Movie.SetActive(view == m_Movie);
    }

    public void ShowHome()
    {
        ChangeSelect(enumType.CONTENT_TYPE.HOME);
        ShowView(m_Home.gameObject);
        m_Home.Show();
    }

    public void ShowVideoMenu(enumType.MENU_TYPE type)
    {
        ShowView(m_VideoMenu.gameObject);
        m_VideoMenu.Show(type);
    }

    public void ShowAppMenu(enumType.MENU_TYPE type)
    {
        ShowView(m_AppMenu.gameObject);
    }

    public void ShowAppScreen(enumType.MENU_TYPE type, string packageName)
    {
        ShowView(m_AppScreen.gameObject);
        m_AppScreen.Show(packageName);
    }

    /// <summary>
    /// Plays a film of the movie catalogue: its address and screen type come from movieonlinecontent.
    /// </summary>
    public void ShowMovie(enumType.MENU_TYPE type, ProgramInfo info)
    {
        ShowView(m_Movie);
        StartCoroutine(PlayMovieProcess(info));
    }

    private IEnumerator PlayMovieProcess(ProgramInfo info)
    {
        WWWForm request = new WWWForm();
        request.AddField("id", info.programId);
        string requestErr = null;
        string requestData = null;
        yield return StartCoroutine(NewVideoInfo.RequestProcess("http://www.dorteren.com/api/gameapi/movieonlinecontent", request, (string err, string data) =>
        {
            requestErr = err;
            requestData = data;
        }));
        if (!string.IsNullOrEmpty(requestErr))
        {
            Debug.LogError("PMP 获取电影信息出错:" + requestErr);
            yield break;
        }
        JsonData jData = JsonMapper.ToObject(requestData)["data"];
        // doublescreen 1 is a side-by-side 3D film, anything else a flat one.
        m_VideoCtrl.SetMovieType((int)(jData["doublescreen"].ToString() == "1" ? MEDIA_TYPE.MEDIA_3D : MEDIA_TYPE.MEDIA_IMAX));
        m_VideoCtrl.LoadNetMovie(jData["cont"]["downurl"].ToString());
    }

    public void ChangeSelect(enumType.CONTENT_TYPE type)
    {
        for (int i = 0; i < m_SelectFlags.Length; i++)
        {
            m_SelectFlags[i].SetActive(i == (int)type);
        }
    }
}
