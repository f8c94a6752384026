/*
 * Shows loading progress by spinning a transform about Z, writing the percentage as text and
 * raising the alpha of a door light's tint color with progress. Awake must read the tint color
 * before SetProgress writes it back.
 */
using UnityEngine;

public class LoadingCtrl : MonoBehaviour
{
    [SerializeField]
    Transform mRot = null;
    [SerializeField]
    UnityEngine.UI.Text mText = null;
    [SerializeField]
    MeshRenderer mDoorLight = null;

    [SerializeField]
    float mSpeed = 1;
    [SerializeField]
    float mMaxLight = 0.5f;

    Color mColor = Color.white;

    public void Awake()
    {
        if (mDoorLight == null)
        {
            mDoorLight = GameObject.Find("DoorLight").GetComponent<MeshRenderer>();
        }
        mColor = mDoorLight.material.GetColor("_TintColor");
    }

    // Update is called once per frame
    void Update()
    {
        mRot.localRotation = Quaternion.Euler(0, 0, Time.timeSinceLevelLoad * mSpeed);
    }

    public void SetProgress(int progress)
    {
        mText.text = progress + "%";
        // mMaxLight * progress is a float, so there is no integer truncation; 50 with the default
        // 0.5 gives alpha 0.25.
        mColor.a = mMaxLight * progress / 100;
        mDoorLight.material.SetColor("_TintColor", mColor);
    }
}
