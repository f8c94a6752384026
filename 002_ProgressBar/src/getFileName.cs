/*
 * Handles a click on a list button. The first child Text gives a file name, which is played
 * through videolist._instance if it contains ".mp4" (a case-sensitive check); otherwise Tip shows
 * a message.
 */
using UnityEngine;
//获取每个对象的按钮文字的text组件
using UnityEngine.UI;
public class GetFilename : MonoBehaviour
{
    public UnityEngine.UI.Text Tip;
    MessageBox messageBox;
    void Start()
    {
    }

    void Update()
    {

    }

    public void GetTexturenameClick()
    {

        string Filename = GetComponentInChildren<Text>().text;
        print(Filename);

        if (Filename.Contains(".mp4"))
        {
            print("GetTexturenameClick filename=" + Filename);
            videolist._instance.PlayLocalVideo(Filename);
        }
        else
        {

            Tip.text = "未找到匹配类型的电影";
        }

    }

}
