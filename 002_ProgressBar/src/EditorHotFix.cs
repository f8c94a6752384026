/*
 * Component that requires a Hotfix sibling; its DirectLoadAssetBundle property returns false
 * unconditionally.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Hotfix))]
public class EditorHotFix : MonoBehaviour
{
    public static bool DirectLoadAssetBundle {
        get {
            return false;
        }
    }
}
