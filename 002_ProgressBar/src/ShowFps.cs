/*
 * Shows frames per second, measured over intervals of just over one second. Update counts frames,
 * and once more than a second has passed since the last report it divides the count by the elapsed
 * time and resets the count. For example, 58 frames over 1.02 s shows 56.86FPS. The hidden GUIText
 * is created on first use and destroyed in OnDisable.
 */
using UnityEngine;

public class ShowFps : MonoBehaviour {

    GUIText fpsText;
    float lastInterval;
    int frames = 0;

    void Start()
    {
        frames = 0;
        lastInterval = Time.realtimeSinceStartup;
    }

    void OnDisable()
    {
        if (fpsText)
        {
            DestroyImmediate(fpsText.gameObject);
        }
    }

    void Update()
    {
        frames++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + 1)
        {
            if (!fpsText)
            {
                var go = new GameObject("FPS Display");
                go.AddComponent<GUIText>();
                go.hideFlags =  HideFlags.HideAndDontSave;
                go.transform.position = new Vector3(0.0F, 0.0F, 0.0F);
                fpsText = go.GetComponent<GUIText>();
                fpsText.pixelOffset = new Vector2(5, 55);
            }
            float fps = frames / (timeNow - lastInterval);
            fpsText.text = fps.ToString("f2")+"FPS";
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
