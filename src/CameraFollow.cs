using UnityEngine;

public class CameraFollow : MonoBehaviour {

	private GameObject playerObject;
	private GameObject rotationObject;
	private Vector3 offsetPos = new Vector3(8.0f, 8.0f, -5.0f);
	public int camOrtho = 8;
	
	private bool followPlayer = true;
	
	void Start () {

	}
	
	//called when the script is activated
	void OnEnable(){
		Messenger<bool>.AddListener("PlayerStart", PlayerLoaded);
	}
	
	//called when the script is deactivated
	void OnDisable(){
		Messenger<bool>.RemoveListener("PlayerStart", PlayerLoaded);
	}

	void PlayerLoaded (bool val) {

		//if the player hasn't been set yet
		if(playerObject == null){
			playerObject = GameObject.Find("Player");
		}

		rotationObject = new GameObject("Rotation Object");

		//take the average x and z position of all the tiles, and the y position of the first tile, and set the pivot point to that
		Transform tiles = GameObject.Find("Tiles").transform;
		float x_pos = 0.0f;
		float z_pos = 0.0f;
		float y_pos = 0.0f;
		for(int i=0; i<tiles.childCount; i++){
			if(i == 0){
				y_pos = tiles.GetChild(i).position.y;
			}
			x_pos += tiles.GetChild(i).position.x;
			z_pos += tiles.GetChild(i).position.z;
		}

		// With no tiles, childCount is zero and these divisions give NaN.
		x_pos = x_pos / tiles.childCount;
		z_pos = z_pos / tiles.childCount;
		rotationObject.transform.position = new Vector3(x_pos, y_pos, z_pos);
		// The camera sits at its offset from the pivot, so it keeps that offset from the player
		// once following moves the pivot onto the player.
		transform.position = rotationObject.transform.position + offsetPos;

		// Parenting after the pivot is placed keeps the camera's world position; later moves or
		// turns of the rotation object carry the camera and the light with it.
		transform.parent = rotationObject.transform;
		GameObject.Find("Directional Light").transform.parent = rotationObject.transform;
	}
	
	void Update () {
		if(followPlayer && playerObject != null){
			// Moving the pivot onto the player shifts the camera by the same amount, so the camera
			// keeps its offset from the player while parented.
			rotationObject.transform.position = playerObject.transform.position;
		}
	}

	public GameObject GetRotationObject(){
		return rotationObject;
	}

	//either snaps the rotation object and camera back to the player and follows it, or stops following
	public void SetFollowPlayer(bool val){
		if(val){
			rotationObject.transform.position = playerObject.transform.position;
			// The camera is moved too, so after following was off it lands back at the player plus
			// offset.
			transform.position = playerObject.transform.position + offsetPos;
		}
		followPlayer = val;
	}

	public Vector3 GetFollowPosition(){
		return playerObject.transform.position + offsetPos;
	}
}
