// Stand-in of the NGUI asset's widgets and helpers that part 002 calls (global namespace, as in the
// asset): UILabel, UISprite, UISlider and UIRoot as data holders, NGUITools.SetActive, and
// UIEventListener, which gets the host's pointer commands through the engine's pointer handler
// interfaces: click -> onClick; up after a down on it (a press, and so a drag, ends) -> onDragEnd.
using UnityEngine;
using UnityEngine.EventSystems;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget { }

public class UISlider : MonoBehaviour
{
    float current;
    public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour { }

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public class UIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDragEnd;
    bool pressed;

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

    public void OnPointerClick(PointerEventData eventData) { onClick?.Invoke(gameObject); }
    public void OnPointerDown(PointerEventData eventData) { pressed = true; }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!pressed) return;
        pressed = false;
        onDragEnd?.Invoke(gameObject);
    }
}
