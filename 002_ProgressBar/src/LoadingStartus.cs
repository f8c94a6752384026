/*
 * Spins a loading Image by growing its fill by 0.01 per frame and wrapping to 0 at 1, so one cycle
 * takes 100 frames.
 */
using UnityEngine;

using UnityEngine.UI;
public class LoadingStartus : MonoBehaviour {

    private Image image;
    void Start () {
        image = GetComponent<Image>();
        
	}
	
	// Update is called once per frame
	void Update () {
        //图片循环轮转        
        image.fillAmount = image.fillAmount +0.01f ;
        if (image.fillAmount >= 1.0f)
        {
            image.fillAmount = 0.0f;
        }
    }
}
