using UnityEngine;

/// <summary>
/// Handles the touch input for selecting levels on the world map
/// </summary>
public class TouchInput : MonoBehaviour 
{
	GameObject[] touchObjects;
	GameObject clickDenier, worldObject;
	Camera cam, menuCam;

	int hitNum = -1;
	Vector3 oldMousePos = Vector3.zero;

	BoxCollider notPressCollider;

	/// <summary>
	/// Objects are looked up by name and path. If WorldCam, Coins/BuyCoins, 2DCam or the
	/// ClickDenier tag is missing, Start throws.
	/// </summary>
	void Start () 
	{
		if(touchObjects == null)
		{
			touchObjects = GameObject.FindGameObjectsWithTag("LevelSelect");
		}
		
		if(worldObject == null)
		{
			worldObject = GameObject.Find("WorldCam").transform.FindChild("Anchor").FindChild("Graphics").gameObject;
		}

		if(cam == null)
		{
			cam = GameObject.Find("WorldCam").GetComponent<Camera>();
		}

		if(notPressCollider == null)
		{
			notPressCollider = GameObject.Find("Coins").transform.FindChild("BuyCoins").GetComponent<BoxCollider>();
		}

		if(menuCam == null)
		{
			menuCam = GameObject.Find("2DCam").GetComponent<Camera>();
		}
		
		if(clickDenier == null)
		{
			clickDenier = GameObject.FindGameObjectWithTag("ClickDenier");
		}
	}

	void OnEnable()
	{
		EasyTouch.On_TouchStart += TouchDown;
		EasyTouch.On_TouchUp += TouchUp;
	}
	
	void OnDisable()
	{
		EasyTouch.On_TouchStart -= TouchDown;
		EasyTouch.On_TouchUp -= TouchUp;
	}

	void TouchDown(Gesture gesture)
	{
		if(GameState.GetState() == GameState.GState.WorldMap)
		{
			// Each press chooses anew; one that hits no level leaves none chosen.
			hitNum = -1;
			Ray ray = menuCam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
			RaycastHit hit;
			
			// A press on the buy-coins button, tested with the menu camera, never selects a level.
			if(notPressCollider.Raycast(ray, out hit, 100.0f))
			{
				Debug.Log("Hit that shit yo");
				return;
			}
			
			ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
			
			// A press that hits the ClickDenier collider selects no level.
			if(clickDenier.GetComponent<BoxCollider>().Raycast(ray, out hit, 100.0f))
			{
				return;
			}
			
			// There is no break, so if colliders overlap, the last matching index wins.
			for(int i = 0; i < touchObjects.Length; i++)
			{
				if(touchObjects[i].GetComponent<BoxCollider>().Raycast(ray, out hit, 100.0f))
				{
					Debug.Log("Hit that shit yo");
					hitNum = i;
				}
			}
		}
	}
	
	void TouchUp(Gesture gesture)
	{
		if(hitNum != -1)
		{
			//Gets the camera of the world map and then shoots a ray out of it
			Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
			RaycastHit hit;
			
			//Checks to see which object it hits
			if(touchObjects[hitNum].GetComponent<BoxCollider>().Raycast(ray, out hit, 100.0f))
			{
				// The hit collider's parent must carry a LevelStarter.
				hit.transform.parent.GetComponent<LevelStarter>().StartLevel();
			} else
			{
				hitNum = -1;
			}
		}
	}

}
