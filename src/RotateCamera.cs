/*
 * Zooms the camera out to an overview at startup. Start reads the level's orthographic size and
 * calls Zoom, which flips the zoom state; on zooming out it stops following the player and tweens
 * the camera to overviewPos. Update then animates the orthographic size for half a second and
 * snaps it to a final value.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour {
	CameraFollow cameraFollow;
	MovementManager movementManager;
	Vector3 overviewPos = new Vector3(4.0f, 8.6f, 1.0f);

	float orthoSize = 8.0f;
	private enum ZoomState{
		In,
		Out
	}
	ZoomState state;

	float scaleTimer = 0.0f;
	int rotationDir = 0;
	bool isScaling = false;
	bool isZooming = false;

	void Start () {
		if (movementManager == null) {
			movementManager = GameObject.Find ("InputManager").GetComponent<MovementManager>();
		}
		
		if (cameraFollow == null) {
			cameraFollow = GameObject.Find ("Main Camera").GetComponent<CameraFollow>();
		}

		state = ZoomState.In;
		orthoSize = GameObject.Find ("LevelManager").GetComponent<LevelManager>().GetCameraOrthoSize();

		isZooming = true;

		Zoom ();
	}

	void Update () {
		if (isScaling == true) {
			if(scaleTimer < 0.5) {
				scaleTimer += Time.deltaTime;
				
				if(state == ZoomState.Out){
					// Grows from orthoSize - 2 to orthoSize over 0.5 s; with orthoSize 10, t =
					// 0.25 gives 9.
					cameraFollow.GetComponent<Camera>().orthographicSize = (orthoSize - 2) + (4 * scaleTimer);
				}
				else if(state == ZoomState.In) {
					// Shrinks from orthoSize toward orthoSize - 2 while the camera is re-tweened
					// each frame toward the follow position.
					cameraFollow.GetComponent<Camera>().orthographicSize = orthoSize - (4 * scaleTimer);
					Vector3 pos = cameraFollow.GetFollowPosition ();
					iTween.MoveUpdate (cameraFollow.gameObject, iTween.Hash ("x", pos.x, "y", pos.y, "z", pos.z, "time", 0.5f));
				}
			}
			else {
				// Resetting the timer lets a later Zoom animate from zero again.
				scaleTimer = 0.0f;
				if(state == ZoomState.Out){
					cameraFollow.GetComponent<Camera>().orthographicSize = orthoSize;
					
				}
				else if(state == ZoomState.In){
					cameraFollow.GetComponent<Camera>().orthographicSize = 8.0f;
					cameraFollow.SetFollowPlayer(true);
				}
				
				isScaling = false;
				isZooming = false;
			}
		}
	}

	void Zoom () {
		if (state == ZoomState.In) {
			state = ZoomState.Out;

			cameraFollow.SetFollowPlayer (false);
			iTween.MoveTo (cameraFollow.gameObject, iTween.Hash ("x", overviewPos.x, "y", overviewPos.y, "z", overviewPos.z, "time", 0.5f));
			isScaling = true;
		}
		else if(state == ZoomState.Out) {
			state = ZoomState.In;
			isScaling = true;
		}
	}
}
