using UnityEngine;

public class GameObjectRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Spins about its own up axis at 100 degrees per second.
		transform.Rotate(Vector3.up, Time.deltaTime*100);
	}
}
