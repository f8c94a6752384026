/*
 * Keeps this object a fixed distance in front of the Gvr head camera, facing the same way, and
 * moves it each time the head reports an update.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {

    [SerializeField]
    private float mDefaultDistance = 5f;

    private GvrHead mHead;

    public void Awake()
    {
        mHead = GvrViewer.Controller.Head;
        mHead.OnHeadUpdated += OnHeadUpdated;
    }

    // The head may outlive this object, so the handler goes with it.
    void OnDestroy()
    {
        if (mHead != null)
        {
            mHead.OnHeadUpdated -= OnHeadUpdated;
        }
    }

    private void OnHeadUpdated(GameObject go)
    {
        Transform camera = go.transform;
        // Example: with distance 5 and the camera at the origin looking along +Z, the object is
        // placed at (0, 0, 5).
        transform.position = camera.transform.position + camera.forward * mDefaultDistance;
        transform.rotation = Quaternion.LookRotation(camera.forward);
    }
}
