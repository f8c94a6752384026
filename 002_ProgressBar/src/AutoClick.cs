/*
 * Drives a gaze-triggered progress ring. Start caches the ring's CiclularProgress and the
 * GazeInputModule under Cardboard/EventSystem. EnterEvent moves the ring to 0.5 units above the
 * gaze point, shows it and starts its progress. ExitEvent hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoClick : MonoBehaviour {
	public GameObject ProgressRadialHollow;
	CiclularProgress ciclularProgress;
    GazeInputModule gazeInputModule;
	// Use this for initialization
	void Start () {
		ciclularProgress = ProgressRadialHollow.GetComponent<CiclularProgress> ();
        gazeInputModule = GameObject.Find("Cardboard/EventSystem").GetComponent<GazeInputModule>();
        
	}

    void EnterEvent()
    {
        print("Enter");

        Vector3 pPos = gazeInputModule.GetPointPosition();

        ProgressRadialHollow.transform.position = new Vector3(pPos.x, pPos.y + 0.5f, pPos.z);
        ProgressRadialHollow.SetActive(true);
        ciclularProgress.StartProgress();
    }
    void ExitEvent()
    {
        ProgressRadialHollow.SetActive(false);
    }

}
