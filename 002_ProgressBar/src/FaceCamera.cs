using UnityEngine;

public class FaceCamera : MonoBehaviour {

    [SerializeField]
    private float mDefaultDistance = 5f;

    public void Awake()
    {
        GvrViewer.Controller.Head.OnHeadUpdated += OnHeadUpdated;
    }

    /// <summary>
    /// Places the object mDefaultDistance units ahead of the head on each update, facing along the
    /// view, so it stays in front of the user.
    /// </summary>
    private void OnHeadUpdated(GameObject go)
    {
        Transform camera = go.transform;
        transform.position = camera.transform.position + camera.forward * mDefaultDistance;
        transform.rotation = Quaternion.LookRotation(camera.forward);
    }
}
