/*
 * Keeps the player's life count and the countdown to the next life in a top-left HUD that survives
 * scene loads. In Facebook mode, Update drives a state machine. Counting derives the remaining
 * seconds from real time since timerStartTime and asks the server for sessions at zero, then
 * waits. SetSessions sets lives to maxLives minus the session count, seeds the countdown from the
 * earliest ReservedUntil, saves each session time, then picks Counting or MaxLives. showLifeCount
 * is the displayed number, LifeCount the actual one, and in other modes the display comes from
 * OfflineLifeManager.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Facebook;

public class LifeManager : MonoBehaviour 
{
	enum LifeManagerState
	{
		WaitingForRequest,
		Counting,
		MaxLives
	};
	//sessions
	List<DbSession> sessions;
	//keeping track of on level
	enum GameState
	{
		Worldmap,
		Level
	}
	/// <summary>
	/// Level or world map; SetSessions uses it to decide whether the displayed count includes the
	/// life currently in play.
	/// </summary>
	GameState state;
	//lives
	static int LifeCount;
	//lives to show
	int showLifeCount;
	//max lives
	int maxLives = 5;
	//life time here
	int lifeTimeMinutes = 20;

	bool firstLoad;

	//server time
	System.DateTime currentServerTime = System.DateTime.MinValue;

	//sprites
	tk2dSprite livesSprite;
	tk2dTextMesh livesTimer;
	tk2dTextMesh livesAmount;

	//life timer
	int LifeTimerStart = 20*60;
	int LifeTimer = 20*60;
	float timerStartTime;

	ServerRequests server;
	LevelManager levelManager;
	OfflineLifeManager offlineLifeManager;
	OfflineManager offlineManager;

	LifeManagerState LState;

	// Use this for initialization
	void Awake () 
	{
		// Keeps this object across scene loads, so OnLevelWasLoaded runs on each later load.
		DontDestroyOnLoad(transform.gameObject);
		//assign
		if(livesSprite == null && GameObject.Find("2DCam") != null)
		{
			livesSprite = GameObject.Find("2DCam").transform.Find("TopLeftAnchor").Find("Graphics").Find("LivesSprite").GetComponent<tk2dSprite>();
			livesAmount = livesSprite.transform.FindChild("LifeCount").GetComponent<tk2dTextMesh>();
			livesTimer = livesSprite.transform.FindChild("LifeTimer").GetComponent<tk2dTextMesh>();
		
			livesTimer.text = "Max";
			livesTimer.Commit();
			livesAmount.text = "5";
			livesAmount.Commit();

			livesSprite.gameObject.SetActive(false);
		}

		if(levelManager == null)
			levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
		if(server == null)
			server = GameObject.Find("ServerConnector").GetComponent<ServerRequests>();

		if(offlineLifeManager == null)
		{
			offlineLifeManager = GetComponent<OfflineLifeManager>();
		}

		if(offlineManager == null)
		{
			offlineManager = server.GetComponent<OfflineManager>();
		}
	}
	void Update()
	{
		if(server.GetMode() == FacebookConnection.PlayMode.Facebook)
		{
			//switch states
			switch(LState)
			{
				case LifeManagerState.Counting:
					if(LifeTimer <= 0)
					{
						FbDebug.Log("Sending session Request");
						server.SessionRequest(false, false);
						// Set to a whole life time and a second, above zero, so the next frame does not
						// send another request before the reply arrives; WaitingForRequest also stops
						// counting until SetSessions runs.
						LifeTimer = lifeTimeMinutes*60 + 1;
						LState = LifeManagerState.WaitingForRequest;
					}
					else
					{
						// Counts down by whole elapsed seconds: with LifeTimerStart 305 and 10.4
						// seconds elapsed, (int)10.4 is 10, giving 295, shown as 04:55.
						LifeTimer = LifeTimerStart - (int)(Time.realtimeSinceStartup - timerStartTime);
						SetTimer(LifeTimer);
					}
					break;
				case LifeManagerState.WaitingForRequest:
					break;
				// While the display is at max it holds "Max"; otherwise it resumes counting from
				// the existing timerStartTime.
				case LifeManagerState.MaxLives:
					if(showLifeCount == maxLives)
						UpdateText("Max");
					else
						LState = LifeManagerState.Counting;
					break;
			}
		}
	}
	/// <summary>
	/// Zero-pads minutes and seconds to two digits: 295 gives "04:55", 605 gives "10:05".
	/// </summary>
	public void SetTimer(int time)
	{

		string minString = string.Empty;
		int min = time / 60;
		if(min < 10)
			minString = string.Format("0{0}", min.ToString());
		else
			minString = string.Format("{0}", min.ToString());
		
		string secString = string.Empty;
		int sec = time % 60;
		if(sec < 10)
			secString = string.Format("0{0}", sec.ToString());
		else
			secString = string.Format("{0}", sec.ToString());

		UpdateText(string.Format("{0}:{1}", minString, secString));
	}
	public void StartingLevel()
	{
		state = GameState.Level;
	}
	
	public void EndingLevel()
	{
		state = GameState.Worldmap;
	}
	/// <summary>
	/// Shows "Max" whatever currL is; the count digits come from showLifeCount through UpdateText.
	/// </summary>
	public void SetStart(int maxL, int currL)
	{
		maxLives = maxL;
		LifeCount = currL;
		showLifeCount = currL;
		UpdateText("Max");
	}
	void OnLevelWasLoaded(int level)
	{
		if(Application.loadedLevelName == "World")
		{
			if(!firstLoad)
			{
				firstLoad = true;
				livesSprite.gameObject.SetActive(true);
			}
			showLifeCount = LifeCount;
			if(showLifeCount == maxLives)
			{
				UpdateText("Max");
			}
			else
			{
				UpdateLifeCount();
			}
		}
		// These tooltips are added on every scene load, not only World, and need a 2DCam in the
		// loaded scene.
		ToolTip2D.AddToList(livesTimer.gameObject, GameObject.Find("2DCam").camera, "Remaining Time until next life", new Vector3(70,30,0));
		ToolTip2D.AddToList(livesAmount.gameObject, GameObject.Find("2DCam").camera, "Amount of lives you currently have", new Vector3(90, 30,0));
	}

	public void SetSessions(List<DbSession> sess, System.DateTime currTime, bool start)
	{
		currentServerTime = currTime;
		sessions = sess;
		Debug.Log("Sessions Count: " + sess.Count);
		Debug.Log("Max - Sess: " + (maxLives - sess.Count));
		//if not at start
		if(!start)
		{
			//if on level, not showing renew lives on worldmap
			if(state == GameState.Level)
			{
				// During a level the reply counts the life in play: with maxLives 5 and 2 sessions
				// it shows 4 on a level and 3 on the world map; no sessions always shows 5.
				if(LState == LifeManagerState.WaitingForRequest)
				{
					if(maxLives - sess.Count == maxLives)
					{
						showLifeCount = maxLives;
					}
					else
					{
						showLifeCount = maxLives - sess.Count + 1;
					}
				}
			}
			else
			{
				if(maxLives - sess.Count == maxLives)
				{
					showLifeCount = maxLives;
				}
				else
				{
					showLifeCount = maxLives - sess.Count;
				}
			}
		}
		//set life
		SetLives( maxLives - sess.Count);

		//set timer
		SetLowestSessionActive();

		//for timer counter live
		timerStartTime = Time.realtimeSinceStartup;

		Debug.Log(offlineManager);
		//save session timers
		for(int i = 0; i < sess.Count; ++i)
		{
			Debug.Log(sess[i]);
			if(sess[i] != null)
				Debug.Log(sess[i].ReservedUntil);
			if(sess[i] != null)
				offlineManager.SaveString(string.Format("DateTime{0}", i), sess[i].ReservedUntil.ToString());
			else
				offlineManager.SaveString(string.Format("DateTime{0}", i), System.DateTime.MinValue.ToString());
		}

		// Decided by the displayed count, not LifeCount.
		if(showLifeCount != maxLives)
		{
			LState = LifeManagerState.Counting;
		}
		else
		{
			LState = LifeManagerState.MaxLives;
			UpdateText("Max");
		}
	}

	public void RemoveSingleSession()
	{
		if(offlineLifeManager.GetLives() < offlineLifeManager.GetMaxLives())
			offlineLifeManager.RemoveSingleSession();
	}
	/// <summary>
	/// Runs only below max lives. The countdown becomes the gap in seconds between server time and
	/// the earliest non-null ReservedUntil, taken as a positive value, plus 5. Server time 12:00:00
	/// and earliest 12:07:30 give -450, then 450, then 455.
	/// </summary>
	void SetLowestSessionActive()
	{ 
		if(LifeCount < maxLives)
		{
			//the highest time
			System.DateTime lowestTime = System.DateTime.MaxValue;
	
			FbDebug.Log("Lowest time - " + lowestTime);
			//loop through to find lowest time
			foreach(var session in sessions)
			{
				//if the player has lost, a session will be null, so make sure we have taken that into account
				if(session != null && session.ReservedUntil < lowestTime)
				{
					FbDebug.Log("new Lowest time - " + session.ReservedUntil);
					lowestTime = session.ReservedUntil;
				}
			}
			// With every session null no refill time is known, so a whole life time is counted.
			if(lowestTime == System.DateTime.MaxValue)
				lowestTime = currentServerTime.AddMinutes(lifeTimeMinutes);

			//get time span difference
			System.TimeSpan timeSpan = currentServerTime - lowestTime;
			FbDebug.Log("Current Timespan " + timeSpan.TotalSeconds);
			//get seconds
			LifeTimer = lifeTimeMinutes*60;
				LifeTimerStart = (int)timeSpan.TotalSeconds;

			if(LifeTimerStart < 0)
			{
				LifeTimerStart *= -1;
			}

			LifeTimerStart += 5;
			FbDebug.Log("Current Life Timer Start " + LifeTimerStart);
		}
	}

	/// <summary>
	/// With retry below max, the display shows one more than the real count; at max, "Max" is
	/// shown.
	/// </summary>
	public void SetLives(int num, bool retry = false)
	{
		LifeCount = num;
		if(retry && LifeCount < maxLives)
		{
			{
				showLifeCount = LifeCount + 1;
			}
		}

		if(LifeCount == maxLives)
		{
			UpdateText("Max");
		}
		else
		{
			UpdateLifeCount();
		}
	}
	
	public void DeleteOfflineSessions()
	{
		offlineLifeManager.DeleteAllSessions();
	}

	void UpdateLifeCount()
	{
		// Writes the text only when it differs; Facebook mode shows showLifeCount, and any other
		// mode shows OfflineLifeManager.showLives.
		if(server.GetMode() == FacebookConnection.PlayMode.Facebook)
		{
			if(livesAmount.text != showLifeCount.ToString())
					livesAmount.text = showLifeCount.ToString();
		}
		else
		{
			if(livesAmount.text != offlineLifeManager.showLives.ToString())
				livesAmount.text = offlineLifeManager.showLives.ToString();
		}
	}
	
	public void UpdateText(string t)
	{
		if(livesTimer.text != t)
			livesTimer.text = t;
		UpdateLifeCount();
	}

	void OnApplicationQuit()
	{
		Debug.Log("SAVING!");
		
		server.UserExit();
	}
	/// <summary>
	/// Both getters return OfflineLifeManager values, not LifeCount or maxLives.
	/// </summary>
	public int GetLife()
	{
		return offlineLifeManager.GetLives();
	}
	public int GetMaxLives()
	{
		return offlineLifeManager.GetMaxLives();
	}
	void ChangeSpriteSize()
	{
		switch(showLifeCount)
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		}
	}
}
