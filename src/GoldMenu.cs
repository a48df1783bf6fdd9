/*
 * Shows a buy-gold menu over the game and turns taps on its buttons into purchase requests. A coin
 * button seen through the 2DCam camera opens the menu during Gameplay or WorldMap. Inside the
 * menu, four gold packs and a close button are raycast through the BuyGoldCamera camera. Touch
 * down only marks one button Pressed, and touch up then performs that button's action, so the two
 * EasyTouch events work as a pair. The menu also opens and closes on Messenger events, moving
 * GameState into and out of BuyGoldMenu, and the object survives scene loads.
 */
using UnityEngine;

public class GoldMenu : MonoBehaviour {

    ServerRequests server;
    GoldManager goldManager;

    public GameObject Menu;
    private tk2dTextMesh menuText;

    Camera cam;

    private Camera buyCoinsCam;

	/// <summary>
	/// Seconds since the current press began; Update clears isPressing once this reaches 1, so a
	/// touch up that never arrives blocks new presses for only about a second.
	/// </summary>
	private float buttonTimer;
	/// <summary>
	/// Set by CheckGestures and cleared by TouchUp or the Update timeout; while true, further
	/// touch-downs are ignored, so one touch can mark at most one button Pressed.
	/// </summary>
	private bool isPressing;

    private bool buyMovesReq;

	/// <summary>
	/// The coin button outside the menu; it lives under the Coins object and is raycast through
	/// buyCoinsCam, not cam.
	/// </summary>
	public ButtonClass BuyGoldButton = new ButtonClass();

	public ButtonClass Gold100 = new ButtonClass();
	public ButtonClass Gold250 = new ButtonClass();
	public ButtonClass Gold600 = new ButtonClass();
	public ButtonClass Gold1300 = new ButtonClass();
	public ButtonClass Close = new ButtonClass();

    /// <summary>
    /// Starts true so that the CloseBuyGoldMenu(false) call at the end of Start passes its guard
    /// and hides the menu; open and close both test this flag, so repeating either call does
    /// nothing.
    /// </summary>
    private bool menuOpen = true;

    void Awake()
    {
        // Keeps this menu alive across scene loads, which is why OnLevelWasLoaded resets it
        // instead of a fresh Start.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Fills any reference left unset in the Inspector by looking up scene objects by name; a
    /// missing object makes the lookup throw. Menu must be resolved before the pack buttons and the
    /// text, which are found among its children.
    /// </summary>
    void Start()
    {
        if (cam == null)
        {
            cam = GameObject.Find("BuyGoldCamera").GetComponent<Camera>();
        }

        if (buyCoinsCam == null)
        {
            buyCoinsCam = GameObject.Find("2DCam").GetComponent<Camera>();
        }

        if (Menu == null)
        {
            Menu = cam.transform.FindChild("Anchor").FindChild("Graphics").FindChild("BuyGoldMenu").gameObject;
        }

		if (Gold100.gameObject == null)
		{
			Gold100.SetGameObject(Menu.gameObject.transform.FindChild("100Gold").gameObject);
		}

		if (Gold250.gameObject == null)
		{
			Gold250.SetGameObject(Menu.gameObject.transform.FindChild("250Gold").gameObject);
		}

		if (Gold600.gameObject == null)
		{
			Gold600.SetGameObject(Menu.gameObject.transform.FindChild("600Gold").gameObject);
		}
		
		if (Gold1300.gameObject == null)
		{
			Gold1300.SetGameObject(Menu.gameObject.transform.FindChild("1300Gold").gameObject);
		}

		if (Close.gameObject == null)
		{
			Close.SetGameObject(Menu.gameObject.transform.FindChild("Close").gameObject);
		}

        if (menuText == null)
        {
            menuText = Menu.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
        }

		if (BuyGoldButton.gameObject == null)
		{
            BuyGoldButton.SetGameObject(GameObject.Find("Coins").transform.FindChild("BuyCoins").gameObject);
		}

        if (goldManager == null)
        {
            goldManager = GameObject.Find("GoldManager").GetComponent<GoldManager>();
        }

        if (server == null)
        {
            server = GameObject.Find("ServerConnector").GetComponent<ServerRequests>();
        }

        // Runs the full close path once to hide the menu at startup, without broadcasting MenuOpen
        // false.
        CloseBuyGoldMenu(false);

        // Starts the hover polling loop after one second; CheckHover then reschedules itself.
        Invoke("CheckHover", 1.0f);
    }

    void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "Start")
        {
            // The menu is hidden and counted closed, so it can open again; the game state keeps its
            // value.
            Menu.SetActive(false);
            menuOpen = false;
        }
    }

	void Update()
	{
		if (isPressing)
		{
			// Times out a press: at 60 frames per second deltaTime is near 0.0167, so about 60
			// frames pass before isPressing is released.
			if (buttonTimer < 1.0f)
			{
				buttonTimer += Time.deltaTime;
			}
			else
			{
				isPressing = false;
				buttonTimer = 0;
			}
		}
	}
			
    /// <summary>
    /// Messenger and EasyTouch hold these handlers until OnDisable removes the same ones, so
    /// enabling and disabling stay paired.
    /// </summary>
    void OnEnable()
    {
        //Subscribe to the event when something is pressed
        Messenger<bool>.AddListener("BuyGoldMenu", OpenGoldMenuFromMessenger);
        Messenger<bool>.AddListener("CloseGoldMenu", CloseBuyGoldMenu);

        EasyTouch.On_TouchDown += CheckGestures;
        EasyTouch.On_TouchUp += TouchUp;
    }
    void OnDisable()
    {
        //Unsubscribe the same event when the gameObject is disabled to prevent errors
        Messenger<bool>.RemoveListener("BuyGoldMenu", OpenGoldMenuFromMessenger);
        Messenger<bool>.RemoveListener("CloseGoldMenu", CloseBuyGoldMenu);

        EasyTouch.On_TouchDown -= CheckGestures;
        EasyTouch.On_TouchUp -= TouchUp;
    }

    /// <summary>
    /// Polls hover feedback: outside the menu only the coin button is checked, and only during
    /// Gameplay or WorldMap; in the BuyGoldMenu state the four packs and Close are checked against
    /// cam.
    /// </summary>
    void CheckHover()
    {
        if (cam != null)
        {
            if (!menuOpen && GameState.GetState() != GameState.GState.BuyGoldMenu)
            {
                if (GameState.GetState() == GameState.GState.Gameplay || GameState.GetState() == GameState.GState.WorldMap)
                {
                    BuyGoldButton.CheckHover(buyCoinsCam);
                }
            }
            else if(GameState.GetState() == GameState.GState.BuyGoldMenu)
            {
                Gold100.CheckHover(cam);
                Gold250.CheckHover(cam);
                Gold600.CheckHover(cam);
                Gold1300.CheckHover(cam);
                Close.CheckHover(cam);
            }
        }
        // Reschedules on every pass, including when cam is null, so the 0.05 second loop keeps
        // running.
        Invoke("CheckHover", 0.05f);
    }

    /// <summary>
    /// Handles touch down by raycasting the touch point against button colliders within 100 units;
    /// the first collider hit in the listed order is marked Pressed, and the purchase or close
    /// waits for TouchUp.
    /// </summary>
    void CheckGestures(Gesture gesture)
    {
		if (!isPressing)
		{
            FbDebug.Log("Check Gesture - Gold menu - Inside");

            isPressing = true;
            RaycastHit hit;
            
            if (!menuOpen && GameState.GetState() != GameState.GState.BuyGoldMenu)
            {
                if (GameState.GetState() == GameState.GState.Gameplay || GameState.GetState() == GameState.GState.WorldMap)
                {
                    // The coin button sits in the 2DCam view, so its ray comes from buyCoinsCam.
                    Ray ray = buyCoinsCam.ScreenPointToRay(new Vector3(gesture.position.x, gesture.position.y, 30));
                    if (BuyGoldButton.gameObject.collider.Raycast(ray, out hit, 100.0f))
                    {
                        FbDebug.Log("BuyGoldButton hit!");
                        BuyGoldButton.SetState(ButtonClass.ButtonState.Pressed);
                    }
                }
            }
            else if (GameState.GetState() == GameState.GState.BuyGoldMenu)
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(gesture.position.x, gesture.position.y, 30));
                // The else-if chain presses at most one button even if colliders overlap; Gold100
                // is tested first and wins.
                if (Gold100.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    FbDebug.Log("Gold100 hit!");
					Gold100.SetState(ButtonClass.ButtonState.Pressed);
                }
				else if (Gold250.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    FbDebug.Log("Gold250 hit!");
					Gold250.SetState(ButtonClass.ButtonState.Pressed);
                }
				else if (Gold600.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    FbDebug.Log("Gold600 hit!");
					Gold600.SetState(ButtonClass.ButtonState.Pressed);
                }
				else if (Gold1300.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    FbDebug.Log("Gold1300 hit!");
					Gold1300.SetState(ButtonClass.ButtonState.Pressed);
                }
				else if (Close.gameObject.collider.Raycast(ray, out hit, 100.0f))
                {
                    FbDebug.Log("Close hit!");
					Close.SetState(ButtonClass.ButtonState.Pressed);
                }
            }
        }
    }
        
    /// <summary>
    /// Tap path: opens the menu with the plain question, without the not-enough-gold line.
    /// </summary>
    void OpenBuyGoldMenuFromButton()
    {
        OpenBuyGoldMenu(false, "Would you like to buy gold?");
    }

    void OpenGoldMenuFromMessenger(bool buyMoves = false)
    {
        OpenBuyGoldMenu(buyMoves, "Not Enough Gold!\nWould you like to buy gold?");
    }

    /// <summary>
    /// Shows the menu with the given text, tells listeners through MenuOpen true, and switches
    /// GameState to BuyGoldMenu with no sub-state.
    /// </summary>
    void OpenBuyGoldMenu(bool buyMoves = false, string extraText = "Not Enough Gold!\nWould you like to buy gold?")
    {
        // Does nothing when already open, so a second BuyGoldMenu message neither changes the text
        // nor sets the state again.
        if (!menuOpen)
        {
            menuText.text = extraText;
            Menu.gameObject.SetActive(true);
            menuOpen = true;
            Messenger<bool>.Broadcast("MenuOpen", true);
            GameState.SetState(GameState.GState.BuyGoldMenu, GameState.SubGState.None);
        }
    }

    /// <summary>
    /// Closes the menu and decides where the game goes next; sendMessage controls whether MenuOpen
    /// false is broadcast, which the startup call in Start skips.
    /// </summary>
    void CloseBuyGoldMenu(bool sendMessage)
    {

        Debug.Log("Trying to Closing Menu");
        if (menuOpen)
        {
            // The previous state is restored first because the sub-state tests below read the
            // restored value.
            GameState.SetToPreviousState();

            // A menu reached from a buy-moves or buy-lives flow hands control back to that flow's
            // confirmation instead of resuming play; a BuyGuideMenu sub-state keeps the restored
            // state as it is.
            if (GameState.GetSubState() == GameState.SubGState.BuyMoves)
            {
                Messenger<bool>.Broadcast("OpenBuyMovesConfirmation", false);
            }
            else if (GameState.GetSubState() == GameState.SubGState.BuyLives)
            {
                Messenger<bool>.Broadcast("OpenBuyLivesConfirmation", true);
            }
            else if (GameState.GetSubState() != GameState.SubGState.BuyGuideMenu)
            {
                Debug.LogWarning("IN THE ELSE THINGY - " + GameState.GetSubState());
                // Any other sub-state returns to the last playable state, Gameplay or WorldMap; if
                // it was neither, the restored state stands.
                if (GameState.GetLastPlayableState() == GameState.GState.Gameplay)
                {
                    GameState.SetState(GameState.GState.Gameplay, GameState.SubGState.Gameplay);
                }
                else if (GameState.GetLastPlayableState() == GameState.GState.WorldMap)
                {
                    GameState.SetState(GameState.GState.WorldMap, GameState.SubGState.WorldMap);
                }
            }

            Debug.Log("Closing Menu");
            Menu.gameObject.SetActive(false);
            menuOpen = false;
            buyMovesReq = false;

            // MenuOpen false reaches listeners 0.6 seconds after the menu has been hidden.
            if (sendMessage)
            {
                Invoke("DelayBuyMenuCloseEvent", 0.6f);
            }
        }
    }

    void DelayBuyMenuCloseEvent()
    {
        Messenger<bool>.Broadcast("MenuOpen", false);
    }

    /// <summary>
    /// Starts a store purchase whose product id is gold followed by the amount, so 600 gives
    /// gold600; Facebook and Offline modes issue the same request, and any other mode does nothing.
    /// </summary>
    void BuyGold(int amount)
    {
        if (server.GetMode() == FacebookConnection.PlayMode.Facebook)
        {
            BillingManager.purchase("gold"+amount.ToString());
        }
        else if (server.GetMode() == FacebookConnection.PlayMode.Offline)
        {
            Debug.Log("IN HERE WITH BILLING AND STUFF OFFLINE MODE");
            BillingManager.purchase("gold" + amount.ToString());
        }
    }
    
	#region TouchUp

	/// <summary>
	/// Releases the press lock and acts on whichever button CheckGestures left Pressed; the release
	/// point is not raycast again, so lifting the finger anywhere completes the press.
	/// </summary>
	void TouchUp(Gesture gesture)
	{
		isPressing = false;

		// Each button is reset to None before its action, and the chain runs at most one action
		// per touch.
		if (BuyGoldButton.state == ButtonClass.ButtonState.Pressed)
        {
            BuyGoldButton.SetState(ButtonClass.ButtonState.None);
			OpenBuyGoldMenuFromButton();
        }
        else if (Gold100.state == ButtonClass.ButtonState.Pressed)
        {
            Gold100.SetState(ButtonClass.ButtonState.None);
            BuyGold(100);
        }
		else if (Gold250.state == ButtonClass.ButtonState.Pressed)
		{
			Gold250.SetState(ButtonClass.ButtonState.None);
			BuyGold(250);
		}
		else if (Gold600.state == ButtonClass.ButtonState.Pressed)
		{
			Gold600.SetState(ButtonClass.ButtonState.None);
			BuyGold(600);
		}
		else if (Gold1300.state == ButtonClass.ButtonState.Pressed)
		{
			Gold1300.SetState(ButtonClass.ButtonState.None);
			BuyGold(1300);
		}
		else if (Close.state == ButtonClass.ButtonState.Pressed)
		{
			Close.SetState(ButtonClass.ButtonState.None);
			CloseBuyGoldMenu(true);
		}
	}
	#endregion
}
