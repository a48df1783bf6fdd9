/*
 * Shows the end-of-level win and lose menus and routes their buttons. A level outcome arrives
 * through CheckVictory, GameOver or the "PlayerStuck" message. A short coroutine delay follows,
 * then OpenMenu switches GameState to WinLoseMenu, activates one menu and starts a fade that
 * Update drives; a request made outside Gameplay is stored and replayed by Update. Pointer input
 * comes from EasyTouch events and from a CheckHover poll, and both act only in the WinLoseMenu
 * state. Button handlers recycle the level, settle lives with the offline or Facebook life manager
 * according to the server mode, then restart, advance or leave the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoalManager : MonoBehaviour {

	/// <summary>
	/// References the life manager.
	/// </summary>
	private LifeManager					lifeManager = null;
	
	/// <summary>
	/// Used in place of lifeManager when the server reports offline play; Start takes it from the
	/// same LifeManager object.
	/// </summary>
	private OfflineLifeManager			offlineLifeManager = null;
	
	/// <summary>
	/// Source of the play mode (Offline or Facebook) that decides which life manager is told about
	/// the outcome and how the win buttons are laid out.
	/// </summary>
	private ServerRequests				server;
	
	/// <summary>
	/// References the level manager.
	/// </summary>
	private LevelManager				levelManager = null;
	
	/// <summary>
	/// References the tile manager.
	/// </summary>
	private TileManager					tileManager = null;
	
	/// <summary>
	/// References the player.
	/// </summary>
	private Player						player = null;
	
	/// <summary>
	/// Asked by BuyMovesPressed to open its confirmation window.
	/// </summary>
	private BuyMoves					buyMoves;
	
	/// <summary>
	/// Reference to the win menu GameObject.
	/// </summary>
	private GameObject					winMenu = null;
	
	/// <summary>
	/// Caption of the win menu; Start sets its alpha to zero and the fade in Update raises it.
	/// </summary>
	private tk2dTextMesh				winText;
	
	/// <summary>
	/// Win menu buttons; Start binds each one to a child of the win menu only while it has no
	/// GameObject yet.
	/// </summary>
	private ButtonClass					nextLevelButtonWin				= new ButtonClass();
	private ButtonClass					worldButtonWin					= new ButtonClass();
	private ButtonClass					shareButtonWin					= new ButtonClass();
	
	/// <summary>
	/// Lose menu, found under the same anchor of the menu camera as the win menu.
	/// </summary>
	private GameObject					loseMenu = null;
	
	private tk2dTextMesh				loseText;
	
	/// <summary>
	/// Text of a deferred menu request, handed back to OpenMenu by Update.
	/// </summary>
	private string						saveText						= string.Empty;
	
	private ButtonClass					retryButtonLose					= new ButtonClass();
	private ButtonClass					worldButtonLose					= new ButtonClass();
	
	/// <summary>
	/// Menu camera; the menus are its children and every pointer ray is cast from it.
	/// </summary>
	private Camera						cam;
	
	private bool						startMenuFadeIn					= false; // Fade the win/lose menu in.
	
	/// <summary>
	/// True while the win menu is shown or waiting to be shown; it picks the button set the pointer
	/// handlers test and the parts the fade touches.
	/// </summary>
	private bool						menuOpenWin						= false;
	
	private bool						menuOpenLose					= false;
	
	/// <summary>
	/// Fade progress; it starts at 0 and PlayerBoughtMoves puts it back to 0.
	/// </summary>
	private float						fadeAlpha						= 0.0f;
	
	private Vector2						testVector;
	
	/// <summary>
	/// Set by the first GameDone or GameLost so later outcomes do nothing; only PlayerBoughtMoves
	/// clears it again.
	/// </summary>
	private bool 						runOnce							= false;
	
	private bool						boughtMoves						= false;
	
	/// <summary>
	/// Outcome of the last menu request; HideMenu uses it to choose between the two menus.
	/// </summary>
	private bool						won								= false;
	
	private bool 						isRetryingMenu					= false;
	
	/// <summary>
	/// Stuck flag of a deferred menu request, replayed with it.
	/// </summary>
	private	bool						saveStuck						= false;
	
	#region Player Binding & Unbinding
	
	/// <summary>
	/// Finds the managers by scene object name before any Start runs; each lookup happens only
	/// while its field is still null.
	/// </summary>
	void Awake(){
		
		if(levelManager == null)
			levelManager =  GameObject.Find("LevelManager").GetComponent<LevelManager>();
		
		if(tileManager == null)
			tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
		
		if(lifeManager == null)
			lifeManager = GameObject.Find("LifeManager").GetComponent<LifeManager>();
		
		if(server == null)
			server = GameObject.Find("ServerConnector").GetComponent<ServerRequests>();

	}
	
	/// <summary>
	/// Binds the menu objects under the menu camera, so cam has to be found first. It leaves both
	/// menus transparent and inactive and starts hover polling after one second.
	/// </summary>
	void Start(){
		
		if(cam == null)
			cam = GameObject.Find("MenuCam").GetComponent<Camera>();
		
		if(offlineLifeManager == null)
			offlineLifeManager = GameObject.Find("LifeManager").GetComponent<OfflineLifeManager>();
		
		if(winMenu == null)
			winMenu = cam.transform.FindChild("MiddleCAnchor").FindChild("WinMenu").gameObject;
		
		if(nextLevelButtonWin.gameObject == null)
			nextLevelButtonWin.SetGameObject(winMenu.transform.FindChild("NextLevelBtn").gameObject, true, false);
		
		if(worldButtonWin.gameObject == null)
			worldButtonWin.SetGameObject(winMenu.transform.FindChild("WorldBtn").gameObject, true, false);
		
		if(shareButtonWin.gameObject == null)
			shareButtonWin.SetGameObject(winMenu.transform.FindChild("ShareBtn").gameObject, true, false);
		
		if(winText == null)
			winText = winMenu.transform.FindChild("MenuText").GetComponent<tk2dTextMesh>();
		
		// The menu sprite is given the caption's colour with alpha 0, so sprite and caption both
		// start invisible and fade in together.
		Color textColor = winText.color;
		textColor.a = 0;
		
		winText.color = textColor;
		
		winMenu.GetComponent<tk2dSprite>().color = textColor;
		
		winMenu.SetActive(false);
		
		if(loseMenu == null)
			loseMenu = cam.transform.FindChild("MiddleCAnchor").FindChild("LoseMenu").gameObject;
		
		if(retryButtonLose.gameObject == null)
			retryButtonLose.SetGameObject(loseMenu.transform.FindChild("RetryBtn").gameObject, true, false);
		
		if(worldButtonLose.gameObject == null)
			worldButtonLose.SetGameObject(loseMenu.transform.FindChild("WorldBtn").gameObject, true, false);
		
		if(loseText == null)
			loseText = loseMenu.transform.FindChild("MenuText").GetComponent<tk2dTextMesh>();
		
		textColor = loseText.color;
		textColor.a = 0;
		
		loseText.color = textColor;
		
		loseMenu.GetComponent<tk2dSprite>().color = textColor;
		
		loseMenu.SetActive(false);
		
		Invoke("CheckHover", 1.0f);
		
	}
	
	/// <summary>
	/// These subscriptions pair with the removals in OnDisable, so a disabled manager reacts
	/// neither to messages nor to touches.
	/// </summary>
	void OnEnable(){
		
		Messenger<bool>.AddListener("PlayerStart", PlayerLoaded);
		Messenger<bool>.AddListener("PlayerStuck", PlayerStuck);
		
		EasyTouch.On_TouchDown += TouchDown;
		EasyTouch.On_TouchUp += TouchUp;
		
	}
	
	void OnDisable(){
		
		Messenger<bool>.RemoveListener("PlayerStart", PlayerLoaded);
		Messenger<bool>.RemoveListener("PlayerStuck", PlayerStuck);

		EasyTouch.On_TouchDown -= TouchDown;
		EasyTouch.On_TouchUp -= TouchUp;
		
	}
	
	/// <summary>
	/// Whatever value the message carries, the lose menu opens with the stuck text and the stuck
	/// flag set.
	/// </summary>
	void PlayerStuck(bool stuck){
		
		OpenMenu(false, "You got stuck!", true);
		
	}
	
	#endregion
	
	#region Opening & Closing the Goalmanager menu
	
	/// <summary>
	/// Updates once per frame
	/// </summary>
	void Update () {
		
		// Replays a deferred request: OpenMenu stored it while the state was not Gameplay, and
		// once the state is Gameplay again it runs with the saved outcome, text and stuck flag.
		if((menuOpenLose || menuOpenWin) 
			&& GameState.GetState() != GameState.GState.WinLoseMenu 
			&& GameState.GetState() == GameState.GState.Gameplay
		){
			
			OpenMenu(won, saveText, saveStuck);
			
		}
		
		if(startMenuFadeIn){
			
			// At 60 frames a second alpha grows by about 0.033 per frame, so a fade from 0 reaches
			// 1 after about 30 frames, half a second.
			fadeAlpha += Time.deltaTime*2;
			
			// The frame that reaches or passes 1 still applies its alpha below before the fade
			// stops.
			if(fadeAlpha >= 1){
				startMenuFadeIn = false;
			}
			
			// Only one menu's parts are faded; if both flags are set the win menu wins.
			if(menuOpenWin){
				Color color = winMenu.GetComponent<tk2dSprite>().color;
				color.a = fadeAlpha;
				
				winMenu.GetComponent<tk2dSprite>().color = color;
				
				color = nextLevelButtonWin.sprite.color;
				color.a = fadeAlpha;
				
				nextLevelButtonWin.sprite.color = color;
				
				color = worldButtonWin.sprite.color;
				color.a = fadeAlpha;
				
				worldButtonWin.sprite.color = color;
				
				color = shareButtonWin.sprite.color;
				color.a = fadeAlpha;
				
				shareButtonWin.sprite.color = color;
				
				color = winText.color;
				color.a = fadeAlpha;
				
				winText.color = color;
			
			} else if(menuOpenLose){
				
				Color color = loseMenu.GetComponent<tk2dSprite>().color;
				color.a = fadeAlpha;
				
				loseMenu.GetComponent<tk2dSprite>().color = color;
				
				color = retryButtonLose.sprite.color;
				color.a = fadeAlpha;
				
				retryButtonLose.sprite.color = color;
				
				color = worldButtonLose.sprite.color;
				color.a = fadeAlpha;
				
				worldButtonLose.sprite.color = color;
				
				color = loseText.color;
				color.a = fadeAlpha;
				
				loseText.color = color;
				
			}
		
		}
		
	}
	
	/// <summary>
	/// Caches the object tagged "Player" whenever the PlayerStart message arrives; the message
	/// value is not used.
	/// </summary>
	private void PlayerLoaded(bool val){
		this.player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
	}
	
	/// <summary>
	/// Checks for victory.
	/// </summary>
	public void CheckVictory() {
		Debug.Log ("CheckVictory");
		StartCoroutine(GameDone());
	}
	
	/// <summary>
	/// retry restarts the level instead of showing the lose menu, and worldMap leaves to the world
	/// map as a loss; worldMap takes precedence over retry.
	/// </summary>
	public void GameOver(bool retry, bool worldMap = false){
		FbDebug.Log("Game Over");
		FbDebug.Log("Starting CoRouting - Game Lost");
		StartCoroutine(GameLost(retry, worldMap));
	}
	
	/// <summary>
	/// Returns from a win or lose menu to play. Every menu part gets white with alpha 0, the fade
	/// and both open flags are reset, and runOnce is cleared so the next outcome can open a menu
	/// again.
	/// </summary>
	public void PlayerBoughtMoves(){
		Color zeroAlpha = new Color(1, 1, 1, 0);
		winMenu.GetComponent<tk2dSprite>().color = zeroAlpha;
		
		nextLevelButtonWin.sprite.color = zeroAlpha;
		worldButtonWin.sprite.color = zeroAlpha;
		shareButtonWin.sprite.color = zeroAlpha;
		
		loseMenu.GetComponent<tk2dSprite>().color = zeroAlpha;
		
		retryButtonLose.sprite.color = zeroAlpha;
		worldButtonLose.sprite.color = zeroAlpha;

		loseText.color = zeroAlpha;
		
		fadeAlpha = 0;
		boughtMoves = true;
		runOnce = false;
		menuOpenWin = false;
		menuOpenLose = false;
		Debug.Log ("Goalmanager - Player Bought Moves False");
	
		// With both open flags already cleared, going back to Gameplay does not make Update replay
		// a menu.
		GameState.SetState(GameState.GState.Gameplay, GameState.SubGState.None);
		
	}
	
	/// <summary>
	/// Co Routine to hide the menus until the player has had a chance to see the edits. 
	/// Otherwise causes issues where the menu overlaps.
	/// </summary>
	private IEnumerator GameDone( ){
		
		// runOnce is set before the wait, so a second call within the two seconds finds it set and
		// ends at once.
		if(!runOnce){
			
			runOnce = true;
			
			yield return new WaitForSeconds(2);
			
			OpenMenu(true);
			
		}
		
	}
	
	/// <summary>
	/// Same guard as GameDone with a one second wait, then it shows the lose menu, restarts the
	/// level or goes to the world map, depending on the flags.
	/// </summary>
	private IEnumerator GameLost(bool retry, bool worldMap = false){
		
		if(!runOnce){
			
			runOnce = true;
			
			yield return new WaitForSeconds(1);
			
			if(!worldMap){
				if(!retry){
					OpenMenu(false);
				} else {
					RetryPressed();
				}
			} else {
				WorldMapPressed(false);
			}
		}
	}
	
	/// <summary>
	/// Shows the menu for a win or a loss. A menuText of two characters or fewer keeps the menu's
	/// own caption; the default "" does so. stuck is only kept for a deferred replay.
	/// </summary>
	public void OpenMenu(bool win, string menuText = "", bool stuck = false){
		
		// Outside Gameplay the menu is not shown yet. The request is stored in the open flags,
		// won, saveText and saveStuck, and Update replays it once the state returns to Gameplay.
		if(GameState.GetState() != GameState.GState.Gameplay){
			
			if(win){
				menuOpenWin = true;
			} else {
				menuOpenLose = true;
			}
			
			won = win;
			saveText = menuText;
			// Marks the request as deferred so the replay in OpenMenu starts the fade again, even
			// though an open flag is already set; the replay clears the mark.
			isRetryingMenu = true;
			saveStuck = stuck;
			
			return;
		} 
		
		// The state changes first, so the pointer handlers and CheckHover start acting on this
		// menu and the replay in Update stops.
		GameState.SetState(GameState.GState.WinLoseMenu, GameState.SubGState.None);

		
		// && binds tighter than ||, so the fade starts when no menu was open yet, or when this
		// call replays a deferred request.
		if(!menuOpenWin && !menuOpenLose || isRetryingMenu){
			
			startMenuFadeIn = true;
			isRetryingMenu = false;
			
		}
		
		if(win){
			
			menuOpenWin = true;
			
			// For example "" or "ok" keep the caption, while "You got stuck!" replaces it.
			if(menuText.Length > 2){
				winMenu.GetComponent<MenuLevelCheck>().SetText(menuText);
			}
			
			winMenu.SetActive(true);
			
			// Offline play hides the share button and spaces the other two apart; Facebook play
			// shows all three closer together. Any other mode leaves the layout as it was.
			if(server.GetMode() == FacebookConnection.PlayMode.Offline){
				
				shareButtonWin.SetActive(false);
				
				worldButtonWin.gameObject.transform.localPosition = new Vector3(0, -100, -1);
				
				nextLevelButtonWin.gameObject.transform.localPosition = new Vector3(0, -10, -1);
				
			} else if(server.GetMode() == FacebookConnection.PlayMode.Facebook){
				
				shareButtonWin.SetActive(true);
				
				worldButtonWin.gameObject.transform.localPosition = new Vector3(0, -35, -1);
				
				nextLevelButtonWin.gameObject.transform.localPosition = new Vector3(0, 30, -1);
				
				
			}
			
			won = true;
			
			if(server.GetMode() == FacebookConnection.PlayMode.Offline){
				offlineLifeManager.WonLevel();
			}
			
			// When a Facebook user is logged in, a completion action for the current level number
			// is posted to the Graph API with the user's token; FacebookCB only logs the answer.
			if(FB.IsLoggedIn){
				
				Debug.LogWarning("Sending this callback");
				
				var query = new Dictionary<string, string>();
                query["level"] = "https://game.zoikumgames.com/Complete/Complete" + levelManager.GetCurrentLevel() +".html";
                query["access_token"] = FB.AccessToken;

				FB.API("/me/morphicpuzzle:complete", Facebook.HttpMethod.POST, FacebookCB, query);
			}
			
		} else {
			
			menuOpenLose = true;
			
			Debug.Log (menuText);
			
			loseMenu.SetActive(true);
			
			// A given text replaces the menu's caption through MenuLevelCheck at the end of the
			// frame; an empty one keeps the caption, as the win menu does.
			StartCoroutine(ChangeLoseText(menuText));
			
			won = false;
			
			if(server.GetMode() == FacebookConnection.PlayMode.Offline){
				offlineLifeManager.LostLevel();
			}
		}
		
	}
	
	/// <summary>
	/// Sets the lose caption at the end of the frame in which the lose menu was activated, under
	/// the same length rule as the win caption.
	/// </summary>
	private IEnumerator ChangeLoseText(string menuText){
		
		yield return new WaitForEndOfFrame();
		
		if(menuText.Length > 2){
			loseMenu.GetComponent<MenuLevelCheck>().SetText(menuText);
		}
		
	}
	
	/// <summary>
	/// Logs the Graph API reply text and any error; nothing else reacts to the result.
	/// </summary>
	private void FacebookCB(FBResult r){
		Debug.LogWarning(r.Text);
		
		if(r.Error != null){
			Debug.LogWarning(r.Error);
		}
	}
	
	/// <summary>
	/// Hides the menu.
	/// </summary>
	public void HideMenu(bool hide){
		
		if(won){
			
			if(hide){
				winMenu.SetActive(false);
			} else {
					
				winMenu.SetActive(true);
				
				if(server.GetMode() == FacebookConnection.PlayMode.Offline){
					
					shareButtonWin.SetActive(false);
					
					worldButtonWin.gameObject.transform.localPosition = new Vector3(0, -80, -1);
					
					nextLevelButtonWin.gameObject.transform.localPosition = new Vector3(0, 10, -1);
					
				} else if(server.GetMode() == FacebookConnection.PlayMode.Facebook){
					
					shareButtonWin.SetActive(true);
					
					worldButtonWin.gameObject.transform.localPosition = new Vector3(0, -35, -1);
					
					nextLevelButtonWin.gameObject.transform.localPosition = new Vector3(0, 30, -1);
					
				}
				
			}
			
			
		} else {
			if(hide){
				loseMenu.SetActive(false);
			} else {
				loseMenu.SetActive(true);
			}
		}
		
	}
	
	#endregion
	
	#region Mouse / Touch Events
	
	/// <summary>
	/// Polled hover check that reschedules itself every 0.1 seconds whatever the state. A button
	/// under the pointer goes from None to Hover, and back to None when the pointer leaves; a
	/// Pressed button is left alone.
	/// </summary>
	private void CheckHover(){
		
		if(cam != null && GameState.GetState() == GameState.GState.WinLoseMenu){
			
			Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
			RaycastHit hit	= new RaycastHit();
			
			if(menuOpenWin){
				
				// Each test casts only against that button's own collider, up to 100 units along
				// the ray.
				if(nextLevelButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(nextLevelButtonWin.state == ButtonClass.ButtonState.None){						
						nextLevelButtonWin.SetState(ButtonClass.ButtonState.Hover);
					}
					
				} else {
					
					if(nextLevelButtonWin.state == ButtonClass.ButtonState.Hover){
						nextLevelButtonWin.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
				if(worldButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(worldButtonWin.state == ButtonClass.ButtonState.None){						
						worldButtonWin.SetState(ButtonClass.ButtonState.Hover);
					}
					
				} else {
					
					if(worldButtonWin.state == ButtonClass.ButtonState.Hover){
						worldButtonWin.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
				if(shareButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(shareButtonWin.state == ButtonClass.ButtonState.None){						
						shareButtonWin.SetState(ButtonClass.ButtonState.Hover);
					}
					
				} else {
					
					if(shareButtonWin.state == ButtonClass.ButtonState.Hover){
						shareButtonWin.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
			} else if(menuOpenLose){
				
				if(retryButtonLose.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(retryButtonLose.state == ButtonClass.ButtonState.None){						
						retryButtonLose.SetState(ButtonClass.ButtonState.Hover);
					}
					
				} else {
					
					if(retryButtonLose.state == ButtonClass.ButtonState.Hover){
						retryButtonLose.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
				if(worldButtonLose.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(worldButtonLose.state == ButtonClass.ButtonState.None){						
						worldButtonLose.SetState(ButtonClass.ButtonState.Hover);
					}
					
				} else {
					
					if(worldButtonLose.state == ButtonClass.ButtonState.Hover){
						worldButtonLose.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
			}
			
		}
		
		Invoke("CheckHover", 0.1f);
		
	}
	
	/// <summary>
	/// Moves a hovered button under the pointer to Pressed and drops a pressed button the pointer
	/// has left back to None. It reads Input.mousePosition rather than the gesture's position.
	/// </summary>
	private void TouchDown(Gesture gesture){
		
		if(cam != null 
			&& GameState.GetState() == GameState.GState.WinLoseMenu
		){
			
			Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
			RaycastHit hit	= new RaycastHit();
	
			if(menuOpenWin){
			
				if(nextLevelButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(nextLevelButtonWin.state == ButtonClass.ButtonState.Hover){						
						nextLevelButtonWin.SetState(ButtonClass.ButtonState.Pressed);
					}
					
				} else {
					
					if(nextLevelButtonWin.state == ButtonClass.ButtonState.Pressed){
						nextLevelButtonWin.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
				if(worldButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(worldButtonWin.state == ButtonClass.ButtonState.Hover){						
						worldButtonWin.SetState(ButtonClass.ButtonState.Pressed);
					}
					
				} else {
					
					if(worldButtonWin.state == ButtonClass.ButtonState.Pressed){
						worldButtonWin.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
				if(shareButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(shareButtonWin.state == ButtonClass.ButtonState.Hover){						
						shareButtonWin.SetState(ButtonClass.ButtonState.Pressed);
					}
					
				} else {
					
					if(shareButtonWin.state == ButtonClass.ButtonState.Pressed){
						shareButtonWin.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
			} else if(menuOpenLose){
				
				if(retryButtonLose.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(retryButtonLose.state == ButtonClass.ButtonState.Hover){						
						retryButtonLose.SetState(ButtonClass.ButtonState.Pressed);
					}
					
				} else {
					
					if(retryButtonLose.state == ButtonClass.ButtonState.Pressed){
						retryButtonLose.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
				if(worldButtonLose.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					if(worldButtonLose.state == ButtonClass.ButtonState.Hover){						
						worldButtonLose.SetState(ButtonClass.ButtonState.Pressed);
					}
					
				} else {
					
					if(worldButtonLose.state == ButtonClass.ButtonState.Pressed){
						worldButtonLose.SetState(ButtonClass.ButtonState.None);
					}
					
				}
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Fires the first button, in the listed order, whose collider lies under the released
	/// gesture's position, whatever that button's state was, after resetting it to None. A release
	/// that hits no button does nothing.
	/// </summary>
	private void TouchUp(Gesture gesture){
		
		if(GameState.GetState() == GameState.GState.WinLoseMenu){
			Ray ray = cam.ScreenPointToRay(new Vector3(gesture.position.x, gesture.position.y, 20));
			RaycastHit hit	= new RaycastHit();
			
			if(menuOpenWin){
			
				if(nextLevelButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					Debug.Log ("HIT the Next Level Button");
					nextLevelButtonWin.SetState(ButtonClass.ButtonState.None);
					
					NextLevelPressed();
					
				} else if(worldButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					Debug.Log ("HIT the World Button");
					worldButtonWin.SetState(ButtonClass.ButtonState.None);
					
					WorldMapPressed(true);
					
				} else if(shareButtonWin.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					Debug.Log ("HIT the Cancel Button");
					shareButtonWin.SetState(ButtonClass.ButtonState.None);
					
					SharePressed();
					
				}
				
			} else if(menuOpenLose){
				
				if(retryButtonLose.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					Debug.Log ("HIT the Retry Button");
					retryButtonLose.SetState(ButtonClass.ButtonState.None);
					
					RetryPressed();
					
				} else if(worldButtonLose.gameObject.collider.Raycast(ray, out hit, 100f)){
					
					Debug.Log ("HIT the World Button");
					worldButtonLose.SetState(ButtonClass.ButtonState.None);
					
					WorldMapPressed(false);
					
				}

			}
			
		}
		
	}
	
	/// <summary>
	/// Hides the current menu and opens the move purchase confirmation; the GoldConfirmationMenu
	/// state stops the pointer handlers from acting on the hidden menu.
	/// </summary>
	private void BuyMovesPressed(){
		
		HideMenu(true);
		
		buyMoves.OpenConfirmationWindow(true);
		
		GameState.SetState(GameState.GState.GoldConfirmationMenu, GameState.SubGState.BuyMoves);
	}
	
	/// <summary>
	/// Recycles the level, settles a life with the manager matching the play mode, then asks the
	/// level manager to start the level again. server is looked up again here if it is still null.
	/// </summary>
	private void RetryPressed(){
		
		// The lose menu is left, so Update does not replay it once the level starts again.
		menuOpenLose = false;
		
		levelManager.Recycle();
		
		if(server == null){
			server = GameObject.Find("ServerConnector").GetComponent<ServerRequests>();
		}
		
    	if(server.GetMode() == FacebookConnection.PlayMode.Offline){
			
			offlineLifeManager.LostLevel();
			
		} else if(server.GetMode() == FacebookConnection.PlayMode.Facebook){
			
			lifeManager.EndingLevel();
		}
		
		levelManager.TryStartLevel(true);
		
	}
	
	/// <summary>
	/// Recycles the level and settles a life in the same way whatever won is, then ends the level
	/// with the outcome and switches to the world map state.
	/// </summary>
	private void WorldMapPressed(bool won){
		
		levelManager.Recycle();
		
		if(server.GetMode() == FacebookConnection.PlayMode.Offline){
			
			offlineLifeManager.LostLevel();
			
		} else if(server.GetMode() == FacebookConnection.PlayMode.Facebook){
			
			lifeManager.EndingLevel();
		}
		
		levelManager.EndLevel(won, true);
		
		GameState.SetState(GameState.GState.WorldMap, GameState.SubGState.WorldMap);
		
	}
	
	/// <summary>
	/// Recycles the level, reports the win offline or ends the level online, starts the next level
	/// and sets the Gameplay state.
	/// </summary>
	private void NextLevelPressed(){
		
		// The win menu is left, so Update does not replay it once the next level's Gameplay is set.
		menuOpenWin = false;
		
		levelManager.Recycle();
		
		if(server.GetMode() == FacebookConnection.PlayMode.Offline){
			
			offlineLifeManager.WonLevel();
			
		} else if(server.GetMode() == FacebookConnection.PlayMode.Facebook){
			
			lifeManager.EndingLevel();
		}
		
		levelManager.StartNextLevel();
		
		GameState.SetState(GameState.GState.Gameplay, GameState.SubGState.Gameplay);
	}
	
	/// <summary>
	/// Posts a feed story to the user's own wall whose caption and description carry the current
	/// level number; ShareCallback gets the result.
	/// </summary>
	private void SharePressed(){
		
		FB.Feed(toId: FB.UserId, link: "https://apps.facebook.com/morphicpuzzle", linkName: "Morphic Puzzle", 
			 linkCaption: "I just beat level " + levelManager.GetCurrentLevel() + " in morphic puzzle",
			 linkDescription: "I just beat level " + levelManager.GetCurrentLevel() + " in morphic puzzle", callback: ShareCallback);
	}
	
	/// <summary>
	/// Logs the response text on success or the error otherwise; no other state changes.
	/// </summary>
	private void ShareCallback(FBResult response){
		
		if(response.Error == null){
			
			FbDebug.Log("Share callback reached, response was " + response.Text);
			
		} else {
			FbDebug.Log("SHARE ERROR: " + response.Error);
		}
		
	}
	
	#endregion

	
}
