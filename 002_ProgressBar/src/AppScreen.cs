using UnityEngine;

/// <summary>
/// 应用屏幕: shows an app running on the virtual display DisplayID. Its grandparent is named
/// "...N" and holds the input field "IMEInputN" (see InputScreen).
/// </summary>
public class AppScreen : MonoBehaviour
{
    public int DisplayID;

    public void Show(string packageName)
    {
        gameObject.SetActive(true);
        DorterenService.StartApp(packageName, DisplayID);
    }
}
