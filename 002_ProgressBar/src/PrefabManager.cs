/*
 * Instantiates the configured prefabs one per frame. Each one is parented to an object named after
 * the prefab plus "Pin" when that object exists, with its local transform reset. Otherwise it goes
 * under a root chosen by its static flag, a RectTransform, or the interactive layer, falling back
 * to the dynamic root.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class PrefabManager : MonoBehaviour
{

    #region Inspector
    [SerializeField]
    private Transform mStatic;
    [SerializeField]
    private Transform mUI;
    [SerializeField]
    private Transform mDynamic;
    [SerializeField]
    private Transform mInteractive;
    [SerializeField]
    private GameObject[] mPrefabs = new GameObject[0];

    #endregion
    
    // Use this for initialization
    private IEnumerator Start()
    {        
        // Yielding after each instantiation spreads the cost over frames; N prefabs take N frames.
        for (int i = 0, max = mPrefabs.Length; i < max; ++i)
        {
            CreateObj(mPrefabs[i]);
            yield return null; 
        }
    }

    private GameObject CreateObj(GameObject go)
    {
        GameObject inst = Instantiate(go);        
        // Copying the name drops Unity's "(Clone)" suffix. The pin lookup uses the prefab name: a
        // prefab "Sky" looks for "SkyPin".
        inst.name = go.name;
        GameObject pin = GameObject.Find(go.name + "Pin");

        if (pin == null)
        {
            // The first matching check wins, so a static object with a RectTransform goes under
            // mStatic.
            if (inst.isStatic)
            {
                inst.transform.parent = mStatic;
            }
            else if (inst.GetComponent<RectTransform>() != null)
            {
                // SetParent with false keeps the UI element's local layout values instead of
                // preserving its world position.
                inst.transform.SetParent(mUI, false);
            }
            else if (inst.layer == (int)Layer.INTERACTIVE)
            {
                inst.transform.parent = mInteractive;
            }
            else
            {
                inst.transform.parent = mDynamic;
            }
        }else
        {
            // The parent setter keeps the world transform, so the three resets that follow snap
            // the instance onto the pin.
            inst.transform.parent = pin.transform;
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localRotation = Quaternion.identity;
            inst.transform.localScale = Vector3.one;
        }
        return inst;
    }

    /// <summary>
    /// Prefixes the class name and uses LogError when isError is set.
    /// </summary>
    private void Log(string msg, bool isError = false)
    {
        string logMsg = string.Format("{0} {1}", GetType().Name, msg);
        if (isError)
        {
            UnityEngine.Debug.LogError(logMsg);
        }
        else
        {
            UnityEngine.Debug.Log(logMsg);
        }
    }
}
