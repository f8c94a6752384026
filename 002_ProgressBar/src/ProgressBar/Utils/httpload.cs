/*
 * Shows online films a page at a time. Startinfo posts the page offset, page size and category to
 * a listing endpoint and splits each JSON entry into parallel lists that share one index per film.
 * Load then downloads the posters one by one into spriteList and onto the icon slots. Picking a
 * slot through DownurlTexture1 to DownurlTexture8 fetches that film's details with Moveprofile and
 * opens the detail panel, and Playmove then saves the address and screen mode in PlayerPrefs and
 * loads scene 1. Addpage and Minuspage move startNum by pageMovieNum, clear the lists and fetch
 * again, while hover handlers play animations on the slots and buttons.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace ProgressBar.Utils
{
    /// <summary>
    /// Declares a single IncrementValue method taking a float step; IDecrementable below mirrors it
    /// with DecrementValue.
    /// </summary>
    public interface IIncrementable
    {
        void IncrementValue(float inc);
    }
    public interface IDecrementable
    {
        void DecrementValue(float dec);
    }
}

public class httpload : MonoBehaviour
{
    /// <summary>
    /// Poster URLs for the current page; index i here, in moveinfo, listmovetitle, moveidlist,
    /// doublescreenlist and spriteList describes the same film, so all of these lists are cleared
    /// together when the page changes.
    /// </summary>
    private List<string> allpiclist = new List<string>();
    /// <summary>
    /// Slot i shows the poster and title at index i of the lists.
    /// </summary>
    public GameObject[] iconlist;
    private List<Texture2D> textureList = new List<Texture2D>();
    private WWW getData;
    private int errno;
    private string downurl;
    private string pictureinfo;
    private string movetitle, moveid, movetext, doublescreen;
    public Text infolabe;
    /// <summary>
    /// Endpoints for the page listing and the single-film detail request, both sent as POST forms.
    /// </summary>
    string url = "http://api.movies.example/api/gameapi/movieonline";
    string contentUrl = "http://api.movies.example/api/gameapi/movieonlinecontent";
    private List<Sprite> spriteList = new List<Sprite>();
    /// <summary>
    /// Offset of the first film on the page, sent as the page field and moved in steps of
    /// pageMovieNum, e.g. 0, 8, 16.
    /// </summary>
    public int startNum;
    /// <summary>
    /// Sent as the classify field of the listing request.
    /// </summary>
    public int voideoType;
    private GameObject add;
    private GameObject mins;
    public Text text;
    public Image texture;
    private List<string> moveinfo = new List<string>();
    public GameObject movepanel;
    private List<string> listmovetitle = new List<string>();
    private List<string> moveidlist = new List<string>();
    private List<string> movetextlist = new List<string>();
    public GameObject movelistshow;
    [SerializeField] GameObject playmove;
    private List<string> doublescreenlist = new List<string>();
    /// <summary>
    /// Films per page, sent as num; Load also hides the slots from the film count up to this value.
    /// </summary>
    public int pageMovieNum = 8;
    private bool isload;

    public static httpload _instance;
    /// <summary>
    /// Reads and writes the static _instance, which Awake sets to the most recently awakened
    /// httpload.
    /// </summary>
    public httpload Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Both buttons are looked up by hierarchy path, so they must exist at exactly these paths
        // for the hover hooks below.
        add = GameObject.Find("Cardboard/Canvas/localList/Addpage");
        mins = GameObject.Find("Cardboard/Canvas/localList/Minuspage");
        // Startinfo runs only until its request yields, so the hover hooks below are in place
        // before any result arrives.
        StartCoroutine(Startinfo());
        foreach (GameObject go in iconlist)
        {
            EventTriggerListener.Get(go).onEnter += OnPointerEnter;
            EventTriggerListener.Get(go).onExit += OnPointerExit;
        }
        EventTriggerListener.Get(add).onEnter += OnPointerEnter;
        EventTriggerListener.Get(add).onExit += OnPointerExit;
        EventTriggerListener.Get(mins).onEnter += OnPointerEnter;
        EventTriggerListener.Get(mins).onExit += OnPointerExit;
        EventTriggerListener.Get(playmove).onEnter += OnPointerEnter;
        EventTriggerListener.Get(playmove).onExit += OnPointerExit;
    }


    /// <summary>
    /// Objects named Slider play their own clip pair and any other object the generic one; each
    /// hooked object needs an Animation component holding those clips.
    /// </summary>
    private void OnPointerEnter(GameObject gObj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (gObj.name.Equals("Slider"))
        {
            gObj.GetComponent<Animation>().Play("SliderPointerEnter");
        }
        else
        {
            gObj.GetComponent<Animation>().Play("PointerEnter");
        }
    }

    private void OnPointerExit(GameObject gObj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (gObj.name.Equals("Slider"))
        {
            gObj.GetComponent<Animation>().Play("SliderPointerExit");
        }
        else
        {
            gObj.GetComponent<Animation>().Play("PointerExit");
        }
    }
    /// <summary>
    /// Links to request important information
    /// </summary>
    /// <returns></returns>
    IEnumerator Startinfo()
    {
        WWWForm form = new WWWForm();
        form.AddField("num", pageMovieNum);
        form.AddField("page", startNum);
        form.AddField("classify", voideoType);
        WWW getData = new WWW(url, form);
        // Waits here until the listing response or an error arrives.
        yield return getData;
        if (getData.error != null)
        {
            infolabe.text = "没有网络！请检查网络连接";
            // Clearlable is invoked by name two seconds later to empty the label, so renaming it
            // breaks this call.
            Invoke("Clearlable", 2.0f);
        }
        else
        {
            string str = getData.text;
            JsonData jd = JsonMapper.ToObject(str);
            print(str);
            // errno 20001 means the requested page holds no films, so the page offset that Addpage
            // advanced is wound back here to keep startNum on the last real page, which is fetched
            // again because Addpage cleared its lists.
            errno = (int)jd["errno"];
            if (errno == 20001)
            {
                infolabe.text = "已经是最后一页了";
                Invoke("Clearlable", 2.0f);
                startNum -= pageMovieNum;
                StartCoroutine(Startinfo());
            }
            else
            {
                // Each entry adds one value to each of the five lists, keeping them the same
                // length.
                JsonData jsonutem = jd["data"];
                int leng = jsonutem.Count;
                for (int i = 0; i < leng; i++)
                {
                    pictureinfo = jsonutem[i]["icon"].ToString();  //get picture infomition
                    downurl = jsonutem[i]["downurl"].ToString(); //the movie play url
                    movetitle = jsonutem[i]["title"].ToString();
                    moveid = jsonutem[i]["id"].ToString();
                    doublescreen = jsonutem[i]["doublescreen"].ToString();  //if viode is 3D
                    allpiclist.Add(pictureinfo);
                    moveinfo.Add(downurl);
                    listmovetitle.Add(movetitle);
                    moveidlist.Add(moveid);
                    doublescreenlist.Add(doublescreen);
                }
                // Posters start loading only after every entry is read, so Load's count covers the
                // whole page.
                StartCoroutine(Load()); //link Pic url on the list
            }


        }
    }
    private string movejianjie;
    private string secondId;
    private string seconddownurl;
    private int seconddoublescreen;
    /// <summary>
    /// Fetches one film's details by id and keeps its description, id, address and screen mode in
    /// the fields above for Playmove; the description is shown in text at once.
    /// </summary>
    IEnumerator Moveprofile(int moveID)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", moveID);
        WWW getData = new WWW(contentUrl, form);
        yield return getData;
        if (getData.error != null)
        {
            infolabe.text = "没有网络！请检查网络连接";
            Invoke("Clearlable", 2.0f);
        }
        else
        {
            string str = getData.text;
            JsonData jd = JsonMapper.ToObject(str);
            print(str);
            JsonData jstext = jd["data"]["cont"]["text"];
            JsonData jsonid = jd["data"]["id"];
            JsonData jsurl = jd["data"]["cont"]["downurl"];
            JsonData jsdoublescreen = jd["data"]["doublescreen"];
            movejianjie = jstext.ToString();
            secondId = jsonid.ToString();
            seconddownurl = jsurl.ToString();  //  go to this Url
            // int.Parse throws on a non-integer doublescreen value; the three fields above are
            // already set by then, but the description text is not updated.
            seconddoublescreen = int.Parse(jsdoublescreen.ToString());
            text.text = movejianjie;
        }
    }
    /// <summary>
    /// Load Texture 
    /// </summary>
    /// <returns></returns>
    IEnumerator Load()
    {
        // The count is read once and each poster is awaited in turn, so posters arrive in list
        // order.
        int leng = allpiclist.Count;
        for (int i = 0; i < leng; i++)
        {
            WWW www = new WWW(allpiclist[i]);
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))  //if pic url is right!
            {
                Texture2D texture = www.texture;
                Sprite tempSprite = new Sprite();
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                spriteList.Add(tempSprite);
                // Slots are filled only when the page has at most eight films.
                if (leng <= 8)
                {
                    iconlist[i].GetComponent<Image>().sprite = spriteList[i];
                    iconlist[i].GetComponentInChildren<Text>().text = listmovetitle[i];
                }
                // After the last poster of a short page, the unused slots are hidden: with 5 films
                // and pageMovieNum 8, slots 5, 6 and 7 are deactivated. This runs only when that
                // last poster loaded, and Minuspage turns the slots back on.
                if ((i == leng - 1) && leng < pageMovieNum)
                {
                    for (int j = leng; j < pageMovieNum; j++)
                    {
                        iconlist[j].SetActive(false);
                    }
                }
            }
            else
            {
                // A failed poster keeps its place, so spriteList stays in step with the slots.
                spriteList.Add(null);
            }
        }
    }

    /// <summary>
    /// Each DownurlTextureN handles the film at index N-1: it requests that film's details, shows
    /// its poster and swaps the list view for the detail panel. The index must already exist in
    /// moveidlist and spriteList, and the poster is null if its download failed.
    /// </summary>
    public void DownurlTexture1()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[0])));
        texture.sprite = spriteList[0];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture2()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[1])));
        texture.sprite = spriteList[1];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture3()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[2])));
        texture.sprite = spriteList[2];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture4()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[3])));
        texture.sprite = spriteList[3];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture5()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[4])));
        texture.sprite = spriteList[4];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture6()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[5])));
        texture.sprite = spriteList[5];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture7()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[6])));
        texture.sprite = spriteList[6];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public void DownurlTexture8()
    {
        StartCoroutine(Moveprofile(int.Parse(moveidlist[7])));
        texture.sprite = spriteList[7];
        movepanel.SetActive(true);
        movelistshow.SetActive(false);
    }
    public string fileapp = string.Empty;
    public int filetype;
    /// <summary>
    /// Stores the selected film's address under its id and its screen mode under the id followed by
    /// "doublescreen" before loading scene 1; the PlayerPrefs round trip also sets fileapp and
    /// filetype.
    /// </summary>
    public void Playmove()
    {
        // Values are stored only when secondId from the last Moveprofile response is among the
        // current page's ids; otherwise fileapp and filetype keep their old values and scene 1
        // still loads.
        foreach (string str in moveidlist)
        {
            if (str == secondId)
            {
                PlayerPrefs.SetString(secondId, seconddownurl);
                fileapp = PlayerPrefs.GetString(secondId);
                print(fileapp);
            }
        }
        foreach (string str in moveidlist)
        {
            if (str == secondId)
            {
                PlayerPrefs.SetInt(secondId + "doublescreen", seconddoublescreen);
                filetype = PlayerPrefs.GetInt(secondId + "doublescreen");

            }
        }
        // Loads the scene at build index 1 in place of the current one.
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Click to pageAdd
    /// </summary>
    public void Addpage()
    {
        // A poster load still running for the page being left stops, so that spriteList stays in
        // step with the slots.
        StopAllCoroutines();
        // The lists are emptied before the next fetch, so the new page's films start again at
        // index 0.
        allpiclist.Clear();
        spriteList.Clear();
        moveinfo.Clear();
        listmovetitle.Clear();
        moveidlist.Clear();
        doublescreenlist.Clear();
        // The offset advances and the fetch runs only when pageMovieNum is at most eight;
        // otherwise the lists simply stay empty.
        if (pageMovieNum <= 8)
        {
            startNum += pageMovieNum;
            StartCoroutine(Startinfo());
        }
    }
    /// <summary>
    /// PageMinus
    /// </summary>
    public void Minuspage()
    {
        // E.g. startNum 8 with 8 films per page goes back to 0; from 0 it would become -8, which
        // the branch below resets to 0 without a new fetch.
        startNum -= pageMovieNum; //Start number is front @pageMovieNum Number!
        int length = iconlist.Length;
        // Every slot is shown again, because a short last page may have hidden some.
        for (int i = 0; i < length; i++)
        {
            iconlist[i].SetActive(true);
        }
        if (startNum < 0)
        {
            startNum = 0;
            infolabe.text = "已经是首页了";
            Invoke("Clearlable", 2.0f);
        }
        else
        {
            StopAllCoroutines();
            // The lists are cleared after this call, but still before any new entries, because
            // Startinfo runs only up to its request's yield before control returns here.
            StartCoroutine(Startinfo());
            allpiclist.Clear();
            spriteList.Clear();
            moveinfo.Clear();
            listmovetitle.Clear();
            moveidlist.Clear(); //remove this list icon
            doublescreenlist.Clear();
        }

    }

    /// <summary>
    /// Clear lable Info
    /// </summary>
    void Clearlable()
    {
        // Called only by name through Invoke, two seconds after a status message.
        infolabe.text = null;
    }
}
