using UnityEngine;

public class RotationScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		float rotSpeed = 90.0f;
		// Scaled by frame time, so the spin is 90 degrees per second at any frame rate.
		float degreesToRotateBy = rotSpeed*Time.deltaTime;
		
		transform.Rotate( new Vector3( 0, 0, degreesToRotateBy ));
	}
}
