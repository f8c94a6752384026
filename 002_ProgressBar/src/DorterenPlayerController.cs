/*
 * Drives the object's world rotation from a native gyro sensor plugin instead of the mouse. Awake
 * disables the required MouseLook so that it does not also turn the object, forces a 1920x1080
 * fullscreen resolution and starts the sensors. Update copies the four plugin floats into a
 * quaternion each frame, and OnDestroy stops the sensors.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[RequireComponent(typeof(MouseLook))]
public class DorterenPlayerController : MonoBehaviour
{
    const string lingPlugin = "LingUnityPlugin";
    private MouseLook mouseLook;
    private float newQ0;
    private float newQ1;
    private float newQ2;
    private float newQ3;
    Quaternion newQuaternion = Quaternion.identity;

    [DllImport(lingPlugin)]
    private static extern bool Ling_InitSensors();
    [DllImport(lingPlugin)]
    private static extern bool Ling_UninitSensors();
    [DllImport(lingPlugin)]
    private static extern bool Ling_GetGyroOrientation(ref float afq0, ref float afq1, ref float afq2, ref float afq3);

    void Awake()
    {
        mouseLook = gameObject.GetComponent<MouseLook>();
        if (mouseLook == null)
        {
            Debug.LogWarning("DorterenPlayerController: No MouseLook attached.");
        }
        if (mouseLook != null)
        {
            mouseLook.enabled = false;
        }
        Screen.SetResolution(1920, 1080, true);
        Ling_InitSensors();
    }

    void Update()
    {
        // The four plugin values map to x, y, z and w in that order and are applied without
        // normalisation.
        Ling_GetGyroOrientation(ref newQ0, ref newQ1, ref newQ2, ref newQ3);
        newQuaternion.x=newQ0;
        newQuaternion.y=newQ1;
        newQuaternion.z=newQ2;
        newQuaternion.w=newQ3;
        transform.rotation=newQuaternion;
    }

    // The sensors started in Awake are stopped with this object.
    void OnDestroy()
    {
        Ling_UninitSensors();
    }

    protected void OnGUI()
    {
        Event e = Event.current;
        if (e.isMouse && e.clickCount == 2)
        {
        }
    }
    /// <summary>
    /// Starts the sensors on demand; Awake already does this once.
    /// </summary>
    public void innitSensors(){
        Ling_InitSensors();
    }
}
