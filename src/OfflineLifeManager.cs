/*
 * Tracks up to five offline lives as an array of refill times, where DateTime.MinValue marks a
 * free slot and each free slot is one life. StartGameRequest reserves a slot, CheckSessions frees
 * slots whose time has passed and sends a countdown to LifeManager, and WonLevel gives the played
 * slot back. Every slot change is saved through OfflineManager under "DateTime" plus the index,
 * and "LastSession" holds the latest reservation. Start must run before LoadLives or
 * CheckSessions, because both use the components it looks up.
 */
using UnityEngine;
using System;

public class OfflineLifeManager : MonoBehaviour
{
	OfflineManager offlineManager;
	LifeManager lifeManager;
	ServerRequests server;
	int maxLives = 5;
	DateTime[] sessions = new DateTime[5];
	/// <summary>
	/// Latest refill time handed out; new reservations are chained after it, so lives come back one
	/// at a time.
	/// </summary>
	DateTime lastSession;
	int currentSessID = -1;
	int currentLives;
	/// <summary>
	/// Seconds one reserved life takes to refill.
	/// </summary>
	int lifeTimeSeconds = 1200;
	
	float timer;
	/// <summary>
	/// Count used for display; during a game it also counts the life being played.
	/// </summary>
	public int showLives;
	bool inGame = false;
	
	void Start ()
	{
		if (offlineManager == null) {
			offlineManager = GameObject.Find ("ServerConnector").GetComponent<OfflineManager> ();
		}
		if (lifeManager == null){
			lifeManager = GetComponent<LifeManager> ();
		}
		if (server == null) {
			server = offlineManager.GetComponent<ServerRequests> ();
		}
		lastSession = DateTime.MinValue;
	}
	
	void Update ()
	{	
		// Polls about twice a second, and only while at least one life is missing.
		if (currentLives != maxLives) {
			if (timer > 0.5) {
				CheckSessions ();			
				timer = 0;
			} else {
				timer += Time.deltaTime;
			}
		}
	}	
	
	public void LoadLives ()
	{		
		int reservedSlots = 0;
		for (int i = 0; i < sessions.Length; i++) {
			string storedTime = offlineManager.LoadStringPref ("DateTime" + i, "Error2");
			// A missing key returns the default, which contains "Error", so that slot counts as
			// free.
			if (!storedTime.Contains ("Error")) {
				sessions [i] = DateTime.Parse (storedTime);
				reservedSlots++;
			} else {				
				sessions [i] = DateTime.MinValue;
			}
		}
		string lastSessionString = offlineManager.LoadStringPref ("LastSession", "Error3");
		if (lastSessionString != "Error3") {
			lastSession = DateTime.Parse (lastSessionString);
		} else {
			lastSession = DateTime.MinValue;
		}
		
		showLives = maxLives - reservedSlots;
		CheckSessions ();
	}
	
	/*
	 * Check if request if okay
	 *    Then set the value of lastsession in time to respect should quit at the wrong time	
	 * If no Lives left return false
	 */
	public bool StartGameRequest ()
	{	
		Debug.LogWarning ("CURRENT LIFE BEFORE CHECK " + currentLives);
		CheckSessions ();	
		Debug.LogWarning ("CURRENT LIFE AFTER CHECK " + currentLives);
		if (currentLives > 0) {
			//we obviously have a life find the free one and start				
			for (int i = 0; i < sessions.Length; i++) {
				Debug.Log (sessions.Length);
				if (sessions [i] == DateTime.MinValue) {	//find the current session that is free
					//start time						
					if (lastSession == DateTime.MinValue) {
						// With no chain running, the slot refills 1200 s from now; otherwise it
						// refills 1200 s after the previous one, so two games started at time T
						// refill at T+1200 and T+2400.
						lastSession = (DateTime.UtcNow + TimeSpan.FromSeconds (lifeTimeSeconds));
						sessions [i] = lastSession;
					} else {
						sessions [i] = lastSession.AddSeconds (lifeTimeSeconds);
						lastSession = sessions [i];
					}
					
					offlineManager.SaveString ("DateTime" + i, sessions [i].ToString ());
					offlineManager.SaveString ("LastSession", sessions [i].ToString ());
					currentSessID = i;
					currentLives -= 1;
					inGame = true;
					return true;
				}
			}
			Debug.LogWarning ("I Should not be in here, more than 0 lives and still didn't find a session");
			return false;
		} else {
			//we have no life
			return false;
		}
	}
	
	public void CheckSessions ()
	{
		int freeSlots = 0;
		int soonestRefill = Int32.MinValue;
		
		
		for (int i = 0; i < sessions.Length; i++) {
			if (sessions [i] != DateTime.MinValue) {
				TimeSpan timeSpan = DateTime.UtcNow - sessions [i];
				// Keeps lastSession at the latest stored time, including times loaded or set from
				// outside.
				if (sessions [i] > lastSession) {
					lastSession = sessions [i];	
				}
				// A zero or positive span means the refill time has passed.
				if ((int) timeSpan.TotalSeconds >= 0) {
					//the player has run out of time
					sessions [i] = DateTime.MinValue;
					offlineManager.SaveString ("DateTime" + i, sessions [i].ToString ());
					freeSlots = freeSlots + 1;
					if (currentSessID == i) {
						currentSessID = -1;
					}
				} else {
					// Pending times give negative spans, and the largest one is the nearest
					// refill: of -300 and -1500 it keeps -300, which SetTimer receives as 300.
					if ((int) timeSpan.TotalSeconds > soonestRefill) {
						//the session that ends first				
						soonestRefill = (int) timeSpan.TotalSeconds;
					}
				}
			} else {
				freeSlots = freeSlots + 1;
			}
		}
		// With every slot free, the next game starts a new chain from the current time.
		if (freeSlots == maxLives && lastSession != DateTime.MinValue) {
			lastSession = DateTime.MinValue;
		}
		if (freeSlots != currentLives) {
			currentLives = freeSlots;
			// During a game, the slot in use still shows as a life until the result is known.
			if (inGame && currentLives != maxLives) {
				showLives = currentLives + 1;
			} else {
				showLives = currentLives;
			}
		}
		
		if (freeSlots != showLives) {
			if (!inGame) {
				showLives = freeSlots;
			}
		}
		if(server.GetMode() == FacebookConnection.PlayMode.Offline){
			if (showLives != maxLives) {
				lifeManager.SetTimer (soonestRefill * -1);
			} else {
				lifeManager.UpdateText ("Max");
			}
		}

	}
	
	public void WonLevel ()
	{
		if (currentSessID != -1) {
			// A won level returns its life at once instead of waiting for the refill.
			sessions [currentSessID] = DateTime.MinValue;
			offlineManager.SaveString ("DateTime" + currentSessID, sessions [currentSessID].ToString ());
			currentLives += 1;
			currentSessID = -1;
			if (currentLives != maxLives) {
				CheckSessions ();
			}
		}		
		inGame = false;
	}
	
	public void LostLevel ()
	{
		Debug.LogWarning ("Lost level");
		Debug.LogWarning("CurrentLives: "+ currentLives);
		showLives = currentLives;
		inGame = false;
	}
	
	public void RemoveSingleSession ()
	{
		if (showLives < maxLives) {
			DateTime latestRefill = DateTime.MinValue;
			int selectedIndex = 0;
			for (int i = 0; i < sessions.Length; i++) {
				// Picks the slot with the latest refill time, which is the most recently reserved
				// life.
				if (sessions [i] > latestRefill) {
					latestRefill = sessions [i];
					selectedIndex = i;
				}
			}
			sessions [selectedIndex] = DateTime.MinValue;
			offlineManager.SaveString ("DateTime" + selectedIndex, sessions [selectedIndex].ToString ());
			if (currentSessID == selectedIndex) {
				currentSessID = -1;
			}
		}
		
	}
	
	public void SetSessions (DbSession[] dbSessions)
	{
		DeleteAllSessions ();
		// More than five entries would index past the slot array.
		for (int i = 0; i < dbSessions.Length; i++) {
			sessions [i] = dbSessions [i].ReservedUntil;
			offlineManager.SaveString ("DateTime" + i, sessions [i].ToString ());
		}
	}
	
	public void DeleteAllSessions ()
	{
		for (int i = 0; i < sessions.Length; i++) {
			if (sessions [i] != DateTime.MinValue) {
				sessions [i] = DateTime.MinValue;
				offlineManager.SaveString ("DateTime" + i, sessions [i].ToString ());
			}
		}
	}

	//getters
	public int GetMaxLives(){
		return maxLives;
	}
	
	public int GetLives(){
		return showLives;

	}
	
	public DateTime[] GetSessions(){
		// Returns the array itself, so changes made by the caller alter this state.
		return sessions;
	}
}
