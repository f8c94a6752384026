using UnityEngine;

public class DorterenDistortionTexture : MonoBehaviour 
{
    //Zoom material
	public Shader distortionShader;
	[HideInInspector]
	public Material distortionMaterial;

	public int frameWidth = 1920;//Screen pixel width
	public int frameHeight = 1080;//Screen pixel height
	
	public float distortionK1 = 0.30f;

	void Awake() {
		// Built in Awake so the cameras can read it during their Start.
		distortionMaterial = new Material (distortionShader);
		distortionMaterial.hideFlags = HideFlags.HideAndDontSave;
	}

	// HideAndDontSave keeps the material past scene loads, so it is destroyed with this object.
	void OnDestroy() {
		Destroy (distortionMaterial);
	}

	void Start() {
		float x = 0.0f;
		float y = 0.0f;
		// Centre-to-corner distance of one eye's half-width image: 480 and 540 for 1920x1080 give
		// about 722.5.
		float curRatio = Mathf.Sqrt ((frameHeight / 2.0f) * (frameHeight / 2.0f) 
			+ (frameWidth / 4.0f) * (frameWidth / 4.0f));
		float vscale = (frameHeight / 2.0f) / curRatio;
		// With K1 0.3, vscale 0.747 gives y about 0.857.
		y = vscale / (vscale + distortionK1 * vscale * vscale * vscale);
		float hscale = (frameWidth / 4.0f) / curRatio;
		x = hscale / (hscale + distortionK1 * hscale * hscale * hscale);
		//Scale material set pixel
		distortionMaterial.SetVector ("_texScale",new Vector4(x, y));
		distortionMaterial.SetFloat ("_K1", distortionK1);
	}

}
