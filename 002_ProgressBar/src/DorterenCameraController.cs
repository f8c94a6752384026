using UnityEngine;

public class DorterenCameraController : MonoBehaviour
{
	[HideInInspector]
	public DorterenDistortionTexture distortionTexture;
	public bool enableDistortion = false;

	DorterenCamera[] lingCamera = new DorterenCamera [2];
	//Interpupillary distance
	public float IPD = 0.64f;

	void Awake ()
	{
		//Distortion texture
		DorterenDistortionTexture[] distorTex = this.gameObject.GetComponentsInChildren<DorterenDistortionTexture>();

		// Only the first distortion component found is used.
		if (distorTex.Length > 0) {
			distortionTexture = distorTex[0];
		}
		if (null == distortionTexture) {
			Debug.LogWarning("Do not distort the texture");
		}

        //Set the size of the screen
		if (null != distortionTexture) {
			// Fullscreen at the frame size; left unchanged when no distortion component exists.
			Screen.SetResolution( distortionTexture.frameWidth, distortionTexture.frameHeight ,true);
		}
    }

    // Use this for initialization
    void Start()
    {
		//Get the left and right camera script
        DorterenCamera[] lingCameras = this.gameObject.GetComponentsInChildren<DorterenCamera>();
		// Only the first two cameras found get an offset; each one's side comes from its own name.
		for (int ii=0; ii<lingCameras.Length && ii<2; ii++) {
			lingCameras[ii].SetIPD(IPD);
			lingCamera[ii] = lingCameras[ii];
		} 
    }
}
