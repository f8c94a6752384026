/*
 * Fills the top menu buttons from TopMenuConfigManager and marks one as selected. Each used button
 * has gray and color children: the selected button shows its color child and hides the gray one,
 * and all others do the reverse. Buttons beyond the configured item count are hidden and kept out
 * of the lookup tables, whose keys are 0-based button indexes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UITopMenuManager : MonoBehaviour {

    [SerializeField]
    public Transform[] _topMenuButtonList;

    private int _topSelectIndex;

    IDictionary<int, GameObject> TopMenuColorList = new Dictionary<int, GameObject>();
    IDictionary<int, GameObject> TopMenuGrayList = new Dictionary<int, GameObject>();

    void Awake()
    {
        gameObject.SetActive(true);
        InitTopMenuDisplay();

    }

    void Start () 
    {

	}
	
	void Update () 
    {

    }

    void InitTopMenuDisplay()
    {
        int count = Singleton<TopMenuConfigManager>.Instance.GetAllItem().Length;

        // Cleared first because Dictionary.Add throws on a key already present.
        TopMenuColorList.Clear();
        TopMenuGrayList.Clear();
        
        for(int i = 0,len = _topMenuButtonList.Length; i< len; i++)
        {
            // With 5 buttons and 3 items, buttons 0 to 2 get the names of items 1 to 3, and
            // buttons 3 and 4 are hidden.
            if(i < count)
            {
                var gray = _topMenuButtonList[i].Find("gray");
                var color = _topMenuButtonList[i].Find("color");

                TopMenuColorList.Add(i, color.gameObject);
                TopMenuGrayList.Add(i, gray.gameObject);

                gray.Find("name").GetComponent<Text>().text = Singleton<TopMenuConfigManager>.Instance.GetItem(i + 1).name;
                color.Find("name").GetComponent<Text>().text = Singleton<TopMenuConfigManager>.Instance.GetItem(i + 1).name;
            }
            else
            {
                _topMenuButtonList[i].gameObject.SetActive(false);
            }
            
        }

        // 默认无一项被标记
        SetTopMenuSelect(-1);
    }

    /// <summary>
    /// index is 1-based, so 2 colors button 1. Passing -1 or 0 matches no button and leaves all of
    /// them gray.
    /// </summary>
    public void SetTopMenuSelect(int index)
    {
        gameObject.SetActive(true);
        for (int i = 0,len = TopMenuColorList.Count; i< len; i++)
        {
            if(index-1 == i)
            {
                TopMenuGrayList[i].SetActive(false);
                TopMenuColorList[i].SetActive(true);   
            }
            else
            {
                TopMenuGrayList[i].SetActive(true);
                TopMenuColorList[i].SetActive(false);
            }
        }
    }

}
