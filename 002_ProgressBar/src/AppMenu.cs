using UnityEngine;

/// <summary>
/// 应用菜单: the desktop's view of local apps or games (Desktop.ShowAppMenu shows it).
/// </summary>
public class AppMenu : MonoBehaviour
{
    /// <summary>
    /// 应用图标保存路径
    /// </summary>
    public static string ToAppIconPath(string packageName)
    {
        return string.Format("{0}/appicon/{1}.png", Application.persistentDataPath, packageName);
    }
}
