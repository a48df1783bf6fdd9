/*
 * Drives the start screen's choice of play mode and passes Facebook profile and friend data into
 * the game. Start finds the start camera's buttons and texts and hides them. After a tenth of a
 * second it switches ServerRequests and this class to offline mode and loads offline data.
 * LoadFacebookConnection instead initialises the Facebook SDK, logs in if needed, fetches the
 * profile and friends, and hands the friends to ServerRequests. Friend users given back through
 * SetFriends are broadcast as PlaceFriends messages, both after a delay and again whenever the
 * World level loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FacebookConnection : MonoBehaviour {
	OfflineManager offlineManager;
	public static string User_Name;
	public static string User_Email;
	public static Texture FriendPicture;
	Texture profilePic;
	public Dictionary<string, string> profile;
	public FacebookFriends friends;
	
	ServerRequests server;
	FriendUser[] friendsSaved;
	bool friendsDone;
	
	bool SetFriendWhenWorldLoads;
	
	ButtonClass facebookButton = new ButtonClass();
	ButtonClass offlineButton = new ButtonClass();
	public static PlayMode mode = PlayMode.None;
	GameObject guiText, guiText2;
	public enum PlayMode { None, Offline, Facebook };
	
	
	Camera cam;
	void Start () {
		server = (ServerRequests)GetComponent(typeof(ServerRequests));
		
		if(cam == null) {
			cam = GameObject.Find("StartCamera").GetComponent<Camera>();
		}
		
		if(facebookButton.gameObject == null)
		{
			// These lookups need the StartCamera object to have an Anchor (LowerCenter) child that
			// holds both buttons and both text objects.
			facebookButton.SetGameObject(cam.transform.FindChild("Anchor (LowerCenter)").FindChild("FacebookButton").gameObject,"fbConnect", true, false, false);
		}
		if(offlineButton.gameObject == null){
			offlineButton.SetGameObject(cam.transform.FindChild("Anchor (LowerCenter)").FindChild("OfflineButton").gameObject);
		}
		if(guiText == null)
		{
			guiText = cam.transform.FindChild("Anchor (LowerCenter)").FindChild("GUI Text").gameObject;
		}
		if(guiText2 == null)
		{
			guiText2 = cam.transform.FindChild("Anchor (LowerCenter)").FindChild("GUI Text2").gameObject;
		}
		offlineManager = GetComponent<OfflineManager>();
		
		HideButtons();
		guiText.SetActive(false);
		guiText2.SetActive(false);
		
		StartCoroutine(DelayOfflineLoad(0.1f));
	}
	IEnumerator DelayOfflineLoad(float time){
		yield return new WaitForSeconds(time);
		server.SetMode(PlayMode.Offline);
		LoadOffline();
	}
	void HideButtons(){
		facebookButton.gameObject.SetActive(false);
		offlineButton.gameObject.SetActive(false);
	}
	public void LoadFacebookConnection(){
		mode = PlayMode.Facebook;
		guiText.SetActive(true);
		guiText2.SetActive(true);
		enabled = false;
		FB.Init(SetInit,OnHideUnity);
	}
	void LoadOffline(){
		mode = PlayMode.Offline;
		offlineManager.Load();
	}
	private void SetInit()
	{
		enabled = true;
		// Users who are already logged in go straight to the profile request. Others log in first,
		// and LoginCallback sends the same request on success, so APICallback runs on either path.
		if(!FB.IsLoggedIn)
			FB.Login("publish_actions", LoginCallback);
		else
			FB.API("/me?fields=id,first_name,last_name,friends.fields(first_name,last_name,id)",Facebook.HttpMethod.GET,APICallback);
	}
	
	private void OnHideUnity(bool isGameShown)
	{
		if(!isGameShown)
		{
			// A time scale of 0 freezes time-based game logic while the SDK hides the game, and 1
			// restores normal speed.
			Time.timeScale = 0;
			
		}else{
			Time.timeScale = 1;
			
		}
	}
	
	private void LoginCallback(FBResult result)
	{
		if(result.Error == null)
		{
			FB.API("/me?fields=id,first_name,last_name,friends.fields(first_name,last_name,id)",Facebook.HttpMethod.GET,APICallback);
		}
	}
	
	void OnLevelWasLoaded(int level) {
		if(Application.loadedLevelName == "World")
		{
			PlaceFriends();
		}
	}
	
	void PlaceFriends()
	{
		if(Application.loadedLevelName == "World")
		{
			bool doneWithFriends = false;			
			// Friends are placed only once the saved list is non-empty. Until then the method
			// schedules itself again every second, for as long as the World level stays loaded.
			if(friendsSaved != null && friendsSaved.Length > 0)
			{
				for(int i = 0; i < friendsSaved.Length; i ++)
				{
					// Friends with no material are skipped here, unlike in the SetFriends
					// coroutine.
					if(friendsSaved[i].material != null)
						Messenger<FriendUser>.Broadcast("PlaceFriends", friendsSaved[i]);
				}
				doneWithFriends = true;
			}
			if(!doneWithFriends)
				Invoke("PlaceFriends", 1f);
		}
	}
	
	private void APICallback(FBResult response)
	{
		if(response.Error == null)
		{
			profile = FBUtil.DeserializeJSONProfile(response.Text);
			// first_name A and last_name B give User_Name "A B".
			User_Name = string.Format("{0} {1}", profile["first_name"], profile["last_name"]);
			
			Debug.LogWarning(response.Text);
			// The same response text is parsed twice, once for profile fields and once for the
			// friends list.
			friends = FBUtil.DeserializeJSONFriends(response.Text);
			Debug.LogWarning(friends.data.Count);
			server.FriendRequest(friends);
			
			Messenger<bool>.Broadcast("FacebookDoneLoaded",false);
		}
	}
	
	//FRIENDS
	public void InvitePeople()
	{
		// Sends a Facebook app request with a fixed message and title and no preset recipients.
		FB.AppRequest("Morphic puzzle is a challenging puzzle game for everyone!", null, string.Empty, null, null, string.Empty, "Play Morphic Puzzle With me!", null);
	}

	public void SetFriends(FriendUser[] users){
		// Only the first array passed in is stored, and later calls are ignored.
		if(friendsSaved == null)
		{
			friendsSaved = users;
			StartCoroutine(SetFriends(1f));
		}
	}
	public IEnumerator SetFriends(float time){
		yield return new WaitForSeconds(time);
		// After the wait, friends are broadcast only in Facebook mode. Levels above
		// LevelManager.MaxLevel are clamped to it first, and friendsDone is set only on this path.
		if(server.GetMode() == PlayMode.Facebook && friendsSaved != null)
		{
			FbDebug.Log("Setting Friends - " + friendsSaved.Length);
			for(int i = 0; i < friendsSaved.Length; i++)
			{
				if(friendsSaved[i].CurrentLevel > LevelManager.MaxLevel)
					friendsSaved[i].CurrentLevel = LevelManager.MaxLevel;
				Messenger<FriendUser>.Broadcast("PlaceFriends", friendsSaved[i]);
			}
			friendsDone = true;
		}
	}
	public bool GetIsDoneWithFriends(){
		return friendsDone;
	}
}
