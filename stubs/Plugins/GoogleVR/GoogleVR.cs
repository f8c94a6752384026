// Stand-in of the Google VR SDK (the GvrViewer-era API that part 002 calls; global namespace as in
// the SDK). The headset is the host: its `look` command sets StandIn.Host.Head, which GvrViewer's
// HeadPose reports (less the yaw taken off by Recenter) and GvrHead applies to its transform each
// frame (and at once on a `look`), raising OnHeadUpdated. The main camera carries a StereoController;
// under a GvrHead the head turns and the camera keeps its own rotation at identity.
// GazeInputModule follows the host's pointer commands (Host.PointerHook): enter/exit -> the gaze
// pointer's OnGazeStart/OnGazeExit, down/up -> OnGazeTriggerStart/End, OnGazeStay each frame
// while an object is gazed; OnGazeEnabled/OnGazeDisabled when the pointer is set or cleared; when
// the pointer reports Triggered (its own click), the gazed object gets a click and the trigger is reset.
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;

public class Pose3D
{
    public Pose3D(Quaternion orientation) { Orientation = orientation; }
    public Quaternion Orientation { get; }
}

public class GvrViewer : MonoBehaviour
{
    static GvrViewer instance;
    Quaternion recenter = Quaternion.identity;

    /// <summary>The viewer in the scene, or a new "GvrViewerMain" object when there is none (as the SDK does).</summary>
    public static GvrViewer Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<GvrViewer>();
            if (instance == null) instance = new GameObject("GvrViewerMain").AddComponent<GvrViewer>();
            return instance;
        }
    }

    /// <summary>The StereoController of the main camera.</summary>
    public static StereoController Controller
    {
        get
        {
            Camera main = Camera.main;
            return main != null ? main.GetComponent<StereoController>() : null;
        }
    }

    public bool VRModeEnabled { get; set; } = true;

    public Pose3D HeadPose => new Pose3D(recenter * Host.Head);

    /// <summary>The direction the head now faces (its yaw) becomes forward.</summary>
    public void Recenter() { recenter = Quaternion.Euler(0, -Host.Head.eulerAngles.y, 0); }

    /// <summary>Turns the head to face the target (with rotation tracking off, the view stays there).</summary>
    public void LookAt(Transform target)
    {
        GvrHead head = Controller != null ? Controller.Head : null;
        if (head != null && target != null) head.transform.LookAt(target.position);
    }
}

public class StereoController : MonoBehaviour
{
    public GvrHead Head => GetComponentInParent<GvrHead>();

    void OnEnable() { Host.HeadChanged += Level; }
    void OnDisable() { Host.HeadChanged -= Level; }
    void LateUpdate() { Level(); }

    void Level()
    {
        GvrHead head = Head;
        if (head != null && head.transform != transform) transform.localRotation = Quaternion.identity;
    }
}

public class GvrHead : MonoBehaviour
{
    public delegate void HeadUpdatedDelegate(GameObject head);
    public event HeadUpdatedDelegate OnHeadUpdated;
    public bool trackRotation = true;

    void OnEnable() { Host.HeadChanged += UpdateHead; }
    void OnDisable() { Host.HeadChanged -= UpdateHead; }
    void LateUpdate() { UpdateHead(); }

    void UpdateHead()
    {
        if (trackRotation) transform.localRotation = GvrViewer.Instance.HeadPose.Orientation;
        OnHeadUpdated?.Invoke(gameObject);
    }
}

public interface IGvrGazePointer
{
    void OnGazeEnabled();
    void OnGazeDisabled();
    void OnGazeStart(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive);
    void OnGazeStay(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive);
    void OnGazeExit(Camera camera, GameObject targetObject);
    void OnGazeTriggerStart(Camera camera);
    void OnGazeTriggerEnd(Camera camera);
    void GetPointerRadius(out float innerRadius, out float outerRadius);
    /// <summary>The pointer's own click (a completed gaze fill); the module clicks the gazed object and resets it.</summary>
    bool Triggered { get; }
    void ResetTrigger();
}

/// <summary>Put it beside the EventSystem, so that EventSystem.current.currentInputModule finds it.</summary>
public class GazeInputModule : BaseInputModule
{
    public static IGvrGazePointer gazePointer;
    [System.NonSerialized] IGvrGazePointer enabledPointer;
    [System.NonSerialized] GameObject gazed;

    void OnEnable() { Host.PointerHook += OnPointer; }

    void OnDisable()
    {
        Host.PointerHook -= OnPointer;
        if ((object)gazed != null) Exit();
        enabledPointer?.OnGazeDisabled();
        enabledPointer = null;
    }

    public GameObject GetCurrentGameObject() => gazed;

    /// <summary>Where the gaze meets the gazed object (its position, as the host's raycast gives).</summary>
    public Vector3 GetPointPosition() => gazed != null ? gazed.transform.position : Vector3.zero;

    void OnPointer(string kind, GameObject target)
    {
        SyncPointer();
        switch (kind)
        {
            case "enter":
                if (gazed == target) break;
                if ((object)gazed != null) Exit();
                gazed = target;
                gazePointer?.OnGazeStart(Camera.main, target, target.transform.position, IsInteractive(target));
                break;
            case "exit": if ((object)gazed != null) Exit(); break;
            case "down": gazePointer?.OnGazeTriggerStart(Camera.main); break;
            case "up": gazePointer?.OnGazeTriggerEnd(Camera.main); break;
        }
    }

    void Update()
    {
        SyncPointer();
        if ((object)gazed != null && !gazed.activeInHierarchy) Exit();
        if (gazed != null) gazePointer?.OnGazeStay(Camera.main, gazed, gazed.transform.position, IsInteractive(gazed));
        if (gazed != null && gazePointer != null && gazePointer.Triggered)
        {
            gazePointer.ResetTrigger();
            Host.Pointer("click", gazed);
        }
    }

    void SyncPointer()
    {
        if (enabledPointer == gazePointer) return;
        enabledPointer?.OnGazeDisabled();
        enabledPointer = gazePointer;
        enabledPointer?.OnGazeEnabled();
    }

    void Exit()
    {
        GameObject old = gazed;
        gazed = null;
        gazePointer?.OnGazeExit(Camera.main, old);
    }

    static bool IsInteractive(GameObject go) => go.GetComponentInParent<IPointerClickHandler>() != null;
}
