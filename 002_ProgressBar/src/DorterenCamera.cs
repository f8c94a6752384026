using UnityEngine;

[RequireComponent(typeof(Camera))]

//left or right camera attach the script
public class DorterenCamera : MonoBehaviour
{
	//The middle camera has the script
	private DorterenCameraController cameraController;

	//The left and right camera reading
	private bool rightCamera = false;

	[HideInInspector]
	public Material distortionMaterial;
	private bool enableDistortion = true;

	/// <summary>
	/// Runs before the controller's Start calls SetIPD, so the eye side is known by then.
	/// </summary>
	void Awake ()
	{
		//Determine whether the left and right camera
		if(this.gameObject.name.Contains("Right")){
			rightCamera = true;
		}
		// Checked after Right, so a name with both words, or with neither, counts as left.
		if(this.gameObject.name.Contains("Left")){
			rightCamera = false;
		}

	}

	// Use this for initialization
	void Start ()
	{
		//The left and right cameras from the parent object call the camera controller
		cameraController = this.gameObject.transform.parent.GetComponent<DorterenCameraController>();

		//If there is no camera controller, give a warning!
		if (cameraController == null) {
			Debug.LogWarning("DorterenCameraController not found!");
			// Disabling also stops OnRenderImage, which would otherwise blit with distortion on
			// and no material.
			this.enabled = false;
			return;
		}

		//Get the status of on and off; with no distortion texture the picture is drawn plainly
		enableDistortion = cameraController.enableDistortion && cameraController.distortionTexture != null;

		//Get the distortion texture
		if(enableDistortion){
			// Read once here; later changes to the controller's flag are not seen.
			distortionMaterial = cameraController.distortionTexture.distortionMaterial;
		}
	}

    //Deal with the picture
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		//Distortion treatment
		if(enableDistortion){
			Graphics.Blit (source, destination, distortionMaterial);
		}else{
		//Original drawing
			Graphics.Blit(source, destination);
		}
	}

	//Camera position
	public void SetIPD (float afNewIPD)
	{
	    //From our center camera take 0.5*IPD
		Vector3 vecNewPosition = new Vector3 (0, 0, 0);
		// Each eye takes half the spacing: IPD 0.64 puts each camera 0.32 from centre.
		vecNewPosition.x = afNewIPD * 0.5f;

		//Offset along the camera's own orientation
		if (rightCamera) {
			// Adds to the current position, so every call shifts the camera again.
			GetComponent<Camera>().transform.localPosition += GetComponent<Camera>().transform.localRotation * vecNewPosition;
		} else {
			vecNewPosition.x = vecNewPosition.x * (-1.0f);
			GetComponent<Camera>().transform.localPosition += GetComponent<Camera>().transform.localRotation * vecNewPosition;
		}
	}
}
