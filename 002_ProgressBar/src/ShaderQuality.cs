using UnityEngine;

/// <summary>
/// This is a sample script that adjusts the global shader LOD by the specified quality settings.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Examples/Shader Quality")]
public class ShaderQuality : MonoBehaviour
{
	int mCurrent = 600;

	void Update ()
	{
		// Quality level 0 gives LOD 100 and level 5 gives 600. The value is written only when it
		// changes.
		int val = (QualitySettings.GetQualityLevel() + 1) * 100;

		if (mCurrent != val)
		{
			mCurrent = val;
			Shader.globalMaximumLOD = mCurrent;
		}
	}
}
