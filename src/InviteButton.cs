/*
 * Drives an invite button. Unless the server mode is offline, it polls hover every 0.1 seconds
 * during gameplay or the world map. In Facebook mode, a touch that goes down on the button's
 * collider and then lifts opens a Facebook app request. The game stays in the invite menu until
 * the callback restores the previous state. In offline mode the button is hidden and polling
 * stops.
 */
using UnityEngine;

public class InviteButton : MonoBehaviour {

	ServerRequests server;
	Camera cam;

	bool isPressing;

	ButtonClass invite = new ButtonClass();

	void Awake () 
	{
		if(invite.gameObject == null)
		{
			invite.SetGameObject(gameObject);
		}
		if(cam == null)
		{
			// The camera is looked up on the grandparent, so the button has to sit two levels
			// below an object with a Camera.
			cam = transform.parent.parent.GetComponent<Camera>();
		}
		if(server == null)
		{
			server = GameObject.Find("ServerConnector").GetComponent<ServerRequests>();
		}
	}
	
	void Start () 
	{
		Invoke("CheckHover",1.0f);
	}

	void OnEnable()
	{
		EasyTouch.On_TouchDown += TouchDown;
        EasyTouch.On_TouchUp += TouchUp;
	}
	
	void OnDisable()
	{
		EasyTouch.On_TouchDown -= TouchDown;
        EasyTouch.On_TouchUp -= TouchUp;
	}

	void CheckHover()
	{
		if(server.GetMode() != FacebookConnection.PlayMode.Offline)
		{
			if(GameState.GetState() != GameState.GState.BuyGoldMenu)
			{
				if(GameState.GetState() == GameState.GState.Gameplay || GameState.GetState() == GameState.GState.WorldMap)
				{
					invite.CheckHover(cam);
				}
			}	
			
			Invoke("CheckHover",0.1f);
		}
		else
		{
			invite.gameObject.SetActive(false);
		}
	}
	
	void TouchDown(Gesture gesture)
	{
		if(server.GetMode() == FacebookConnection.PlayMode.Facebook)
		{
			if(!isPressing)
			{
				isPressing = true; // Prevents multitouch 
				
				if(GameState.GetState() != GameState.GState.BuyGoldMenu)
				{
					if(GameState.GetState() == GameState.GState.Gameplay || GameState.GetState() == GameState.GState.WorldMap)
					{
						// Only this button's collider is tested, up to 100 units along the ray.
						Ray ray = cam.ScreenPointToRay(new Vector3(gesture.position.x,gesture.position.y,30.0f));
						RaycastHit hit;
						
						if(invite.gameObject.collider.Raycast(ray,out hit,100.0f))
						{
							FbDebug.Log("Invite Button hit!");
							
							invite.SetState(ButtonClass.ButtonState.Pressed, false);
						}	
					}				
				}		
			}
		}
	
	}
	
	void TouchUp(Gesture gesture)
	{
		if(server.GetMode() == FacebookConnection.PlayMode.Facebook)
		{
			isPressing = false;
			
			// A release anywhere counts as long as touch down marked the button pressed; the latch
			// is cleared first so the next touch can register.
			if(invite.state == ButtonClass.ButtonState.Pressed)
			{
				invite.SetState(ButtonClass.ButtonState.None, false);
				GameState.SetState(GameState.GState.InviteMenu,GameState.SubGState.None);
				FB.AppRequest(
                    "Come and try Morphic Puzzle!",
                    null,
                    string.Empty,
                    null,
                    null,
                    string.Empty,
                    "Invite your friends!",
                    FBCallback);	
				Messenger<string>.Broadcast("StartLoading","Launching Invites");
			}
		}
	}

    void FBCallback(FBResult result)
    {
		Messenger<bool>.Broadcast("StopLoading",true);
		Debug.LogWarning("In this callback now!");
		GameState.SetToPreviousState();
    }

	// Update is called once per frame
	void Update () 
	{
	
	}
}
