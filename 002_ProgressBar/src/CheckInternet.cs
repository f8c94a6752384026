/*
 * Reports network state changes on a tip text while the MovieScreen's MediaPlayerCtrl has
 * IsCheckInternet set. Update arms IsWiFiInternet when the reachability reading differs from the
 * expected state. While IsWiFiInternet2 is true, a NotReachable reading arms it; once
 * IsWiFiInternet2 is false, a LAN or carrier reading arms it. When armed, CheckUpInternet runs
 * each frame and rewrites the tip and the loading icon from the current reachability.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckInternet : MonoBehaviour {

    [SerializeField]
    private GameObject internettext;
    /// <summary>
    /// Update sets this and nothing here clears it, so once armed, CheckUpInternet runs every frame
    /// for as long as IsCheckInternet holds.
    /// </summary>
    private bool IsWiFiInternet = false;
    public GameObject loadingIcon;
    /// <summary>
    /// Starts true so the first check looks for a lost connection; every branch of CheckUpInternet
    /// clears it.
    /// </summary>
    private bool IsWiFiInternet2 = true;
    private MediaPlayerCtrl mepc;

  
    void Start()
    {
        mepc = GameObject.Find("MovieScreen").GetComponent<MediaPlayerCtrl>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mepc.IsCheckInternet)
        {
            if (IsWiFiInternet2)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {

                    IsWiFiInternet = true;

                }
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
                   || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {

                    IsWiFiInternet = true;

                }
            }


            if (IsWiFiInternet)
            {

                CheckUpInternet();

            }

        }
       
    

    }
    public void CheckUpInternet()
    {
       
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork
            && Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            print("CheckUpInternet()  if (Application.internetReachability )IsWiFiInternet2=" + IsWiFiInternet);
            IsWiFiInternet2 = false;

            internettext.GetComponent<Text>().text = "未连接到网络，请检查网络连接.";
            loadingIcon.SetActive(true);
            internettext.SetActive(true);
            return;
        }
        else
        {

            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                IsWiFiInternet2 = false;
                internettext.GetComponent<Text>().text = "WiFi 已连接.";
                loadingIcon.SetActive(false);
                // Textfalse hides the tip two seconds later, while the loading icon is already
                // hidden.
                Invoke("Textfalse", 2);
            }

            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                IsWiFiInternet2 = false;
                internettext.GetComponent<Text>().text = "已切换到数据网络连接，请注意流量";
                loadingIcon.SetActive(false);
                Invoke("Textfalse", 2);
            }


        }


    }

    private void Textfalse()
    {
        internettext.SetActive(false);
    }
}
