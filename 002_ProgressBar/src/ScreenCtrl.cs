/*
 * Holds six screen meshes and switches which ones are active for a video's MEDIA_TYPE.
 * SetTextureOption sets each material's UV scale and offset so that one texture is split between
 * eyes. The 3D pair takes side-by-side halves, the 360VR pair takes top and bottom halves, and the
 * two IMAX screens show the full frame. ShowScreen deactivates all six screens, activates the ones
 * for the given type, assigns _firstTexture to them and reapplies the UV settings. GetScreens
 * returns the same selection as an array.
 */
using UnityEngine;

public class ScreenCtrl : MonoBehaviour
{
	[SerializeField]
	private GameObject ScreenIMAX;
	[SerializeField]
	private GameObject Screen3DLeft;
	[SerializeField]
	private GameObject Screen3DRight;
	[SerializeField]
	private GameObject Screen360IMAX;
	[SerializeField]
	private GameObject Screen360VRLeft;
	[SerializeField]
	private GameObject Screen360VRRight;
	[SerializeField]
	private GameObject Sliderbackground;
    [SerializeField]
    private GameObject ScreenFilter;
    [SerializeField]
    private Texture _firstTexture;

	private void Awake( )
	{
		SetTextureOption( );
	}

	private void SetTextureOption( )
	{
		// A scale of (1,1) maps the whole texture onto the mesh.
		ScreenIMAX.GetComponent<MeshRenderer>( ).material.mainTextureScale = new Vector2( 1.0f , 1.0f );
		Screen360IMAX.GetComponent<MeshRenderer>( ).material.mainTextureScale = new Vector2( 1.0f , 1.0f );

		// Left takes u from 0 to 0.5 and right takes u from 0.5 to 1. A 1920-wide side-by-side
		// frame therefore gives each eye 960 pixels.
		Screen3DLeft.GetComponent<MeshRenderer>( ).material.mainTextureScale = new Vector2( 0.5f , 1.0f );
		Screen3DLeft.GetComponent<MeshRenderer>( ).material.mainTextureOffset = Vector2.zero;
		Screen3DRight.GetComponent<MeshRenderer>( ).material.mainTextureScale = new Vector2( 0.5f , 1.0f );
		Screen3DRight.GetComponent<MeshRenderer>( ).material.mainTextureOffset = new Vector2( 0.5f , 0.0f );

        // The left eye's offset of 0.5 selects the upper half of v, and the right eye's offset of
        // 0 selects the lower half. In Unity, v runs from 0 at the bottom to 1 at the top.
        Screen360VRLeft.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 0.5f);
        Screen360VRLeft.GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(0, 0.5f);
        Screen360VRRight.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, 0.5f);
        Screen360VRRight.GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(0, 0f);

    }

    /// <summary>
    /// Unknown types fall back to the single IMAX screen, the same as ShowScreen's default branch.
    /// </summary>
    public GameObject[] GetScreens(MEDIA_TYPE mediaType)
    {
        switch(mediaType)
        {
            case MEDIA_TYPE.MEDIA_IMAX:
                return new GameObject[] { ScreenIMAX };
            case MEDIA_TYPE.MEDIA_3D:
                return new GameObject[] { Screen3DLeft, Screen3DRight };
            case MEDIA_TYPE.MEDIA_360IMAX:
                return new GameObject[] { Screen360IMAX };
            case MEDIA_TYPE.MEDIA_360VR:
                return new GameObject[] { Screen360VRLeft, Screen360VRRight };
            default:
                return new GameObject[] { ScreenIMAX };
        }
    }

    /// <summary>
    /// Sets the texture on all six screens, including inactive ones.
    /// </summary>
    public void InitScreenTexture()
    {
        ScreenIMAX.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
        Screen3DLeft.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
        Screen3DRight.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
        Screen360IMAX.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
        Screen360VRLeft.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
        Screen360VRRight.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
    }

	public void ShowScreen( MEDIA_TYPE mediaType )
	{
		// Everything is switched off first, so that after a type change only the selected layout
		// is visible.
		ScreenIMAX.SetActive( false );
		Screen3DLeft.SetActive( false );
		Screen3DRight.SetActive( false );
		Screen360IMAX.SetActive( false );
		Screen360VRLeft.SetActive( false );
		Screen360VRRight.SetActive( false );
		switch( mediaType )
		{
			case MEDIA_TYPE.MEDIA_IMAX:
                {
                    ScreenIMAX.SetActive(true);
                    ScreenIMAX.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                }
				break;
			case MEDIA_TYPE.MEDIA_3D:
                {
                    Screen3DLeft.SetActive(true);
                    Screen3DRight.SetActive(true);
                    Screen3DLeft.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                    Screen3DRight.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                }
				break;
			case MEDIA_TYPE.MEDIA_360IMAX:
                {
                    Screen360IMAX.SetActive(true);
                    Screen360IMAX.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                    // The slider background is optional. It is only switched on here, for the two
                    // 360 types.
                    if (Sliderbackground != null)
                    {
                        Sliderbackground.SetActive(true);
                    }
                }
				break;
			case MEDIA_TYPE.MEDIA_360VR:
                {
                    Screen360VRLeft.SetActive(true);
                    Screen360VRRight.SetActive(true);
                    Screen360VRLeft.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                    Screen360VRRight.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                    if (Sliderbackground != null)
                    {
                        Sliderbackground.SetActive(true);
                    }
                }
				break;
			default:
                {
                    ScreenIMAX.SetActive(true);
                    ScreenIMAX.GetComponent<MeshRenderer>().material.mainTexture = _firstTexture;
                    }
				break;
		}
		// The UV scale and offset from Awake are applied again after the texture swap.
		SetTextureOption( );
	}

	/// <summary>
	/// Hides only the given type's screens and leaves the others and the slider background as they
	/// are. Unlike ShowScreen, an unlisted type does nothing.
	/// </summary>
	public void HideScreen( MEDIA_TYPE mediaType )
	{
		switch( mediaType )
		{
			case MEDIA_TYPE.MEDIA_IMAX:
                ScreenIMAX.SetActive(false);
				break;
			case MEDIA_TYPE.MEDIA_3D:
				Screen3DLeft.SetActive( false );
				Screen3DRight.SetActive( false );
				break;
			case MEDIA_TYPE.MEDIA_360IMAX:
				Screen360IMAX.SetActive( false );
				break;
			case MEDIA_TYPE.MEDIA_360VR:
				Screen360VRLeft.SetActive( false );
				Screen360VRRight.SetActive( false );
				break;
		}
	}
}
