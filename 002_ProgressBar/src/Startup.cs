/*
 * Loads StartScene in Awake and handles later scene switches. LoadScene runs one switch at a time.
 * It fades out and unloads the active scene, skipping this when it is the startup scene. It then
 * loads the new scene through AssetBundleManager with the additive flag, makes it active, fades in
 * and places the Cardboard camera by scene name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Startup : MonoBehaviour
{
    public static Startup Instance { get; private set; }

    #region 变量    
    #region 编辑器变量
    [SerializeField]
    private string StartScene = "MainHall";
    [SerializeField]
    private string StartupScene = "Startup";
    /// <summary>
    /// 影院观看时摄像机位置
    /// </summary>
    [SerializeField]
    private float CinemaViewerHeight = 6.725f;
    /// <summary>
    /// 个人观看时摄像机位置
    /// </summary>
    [SerializeField]
    private float PersonalViewerHeight = 1.5f;
    /// <summary>
    /// 飞碟(宇宙战舰)场景摄像机坐标配置
    /// </summary>
    [SerializeField]
    private float SpaceShip_x = 9.3f;
    [SerializeField]
    private float SpaceShip_y = 0.98f;
    [SerializeField]
    private float SpaceShip_z = 19.5f;
    #endregion

    #region 普通变量

    /// <summary>
    /// True means a switch may begin. LoadScene sets it false, and LoadProcess sets it true when
    /// done or when the request is null. Calls made while it is false are dropped, not queued.
    /// </summary>
    private bool IsLoadingLock = true;

    #endregion

    #region Fade变量
    private Fade Fade;
    #endregion
    #endregion

    public void Awake()
    {
        Instance = this;
        Fade = GameObject.Find("FadeScreen").GetComponent<Fade>();
        LoadScene(StartScene);
    }

    public void LoadScene(string scene)
    {
        if (IsLoadingLock)
        {
            IsLoadingLock = false;
            print("  Enter Load  ");
            StartCoroutine(ChangeProcess(scene));
        }
    }

    private IEnumerator LoadProcess(string scene)
    {
        // The bundle name is the lower-cased scene name plus "-scene": "MainHall" becomes
        // "mainhall-scene".
        var request = AssetBundles.AssetBundleManager.LoadLevelAsync(scene.ToLower() + "-scene", scene, true);
        if (request == null)
        {
            Debug.LogError("异常");
            IsLoadingLock = true;
            yield break;
        }
        yield return request;

        Debug.Log("场景加载完成:" + scene);

        //激活场景
        Scene s = SceneManager.GetSceneByName(scene);
        // Making the new scene active means the next ChangeProcess gets it from GetActiveScene as
        // the scene to unload.
        SceneManager.SetActiveScene(s);

        Fade.FadeIn();

        var trans = GameObject.Find("Cardboard/GvrMain").GetComponent<Transform>();
        var cardboard = GameObject.Find("Cardboard").GetComponent<Transform>();

        // The rig goes back to the origin before its camera child is placed, and Recenter runs
        // after each placement.
        cardboard.transform.position = Vector3.zero;
        cardboard.transform.rotation = Quaternion.identity;
        // Example with the default values: "Cinema" puts the camera at (0, 6.725, 0), "Aerospace"
        // at (9.3, 0.98, 19.5), and any other scene at (0, 1.5, 0).
        if (scene == "Cinema")
        {
            trans.position = new Vector3(0, CinemaViewerHeight, 0);
            GvrViewer.Instance.Recenter();
        }
        else if (scene == "Aerospace")
        {
            trans.position = new Vector3(SpaceShip_x, SpaceShip_y, SpaceShip_z);
            GvrViewer.Instance.Recenter();
        }
        else {
            trans.position = new Vector3(0, PersonalViewerHeight, 0);
            GvrViewer.Instance.Recenter();
        }
        IsLoadingLock = true;
    }

    private IEnumerator ChangeProcess(string scene)
    {
        Scene active = SceneManager.GetActiveScene();
        print("Load Scene:" + scene);
        // The unload finishes before the load starts.
        yield return StartCoroutine(UnloadProcess(active.name));
        yield return StartCoroutine(LoadProcess(scene));
    }

    private IEnumerator UnloadProcess(string scene)
    {
        // The first switch, started from Awake, finds the startup scene active, so there is no
        // fade or unload.
        if(scene == StartupScene)
        {
            yield break;
        }
        Fade.FadeOut();
        // Unloading waits until the fade-out ends, so the scene swap happens behind the faded
        // screen.
        yield return new WaitWhile(() => Fade.IsFading);
        SceneManager.UnloadScene(scene);
    }
}
