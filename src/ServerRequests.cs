using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// Holds the play mode and talks to the game server in Facebook play: the friends' progress and
/// pictures, the player's life sessions and the player leaving.
/// </summary>
public class ServerRequests : MonoBehaviour
{
	// The mode is FacebookConnection's, so setting it here or there changes it for the whole game.
	public FacebookConnection.PlayMode GetMode()
	{
		return FacebookConnection.mode;
	}

	public void SetMode(FacebookConnection.PlayMode mode)
	{
		FacebookConnection.mode = mode;
	}

	/// <summary>
	/// Fills in the level and picture of each friend the server knows and hands those friends to
	/// FacebookConnection; friends who never played are left out.
	/// </summary>
	public void FriendRequest(FacebookFriends friends)
	{
		string[] ids = new string[friends.data.Count];
		for(int i = 0; i < ids.Length; i++)
			ids[i] = friends.data[i].FacebookId;
		JsonData players = JsonMapper.ToObject(GameServer.GetPlayers(ids))["players"];
		FriendUser[] users = new FriendUser[players.Count];
		for(int i = 0; i < users.Length; i++)
		{
			string id = (string)players[i]["id"];
			foreach(FriendUser friend in friends.data)
			{
				if(friend.FacebookId == id)
					users[i] = friend;
			}
			users[i].CurrentLevel = (int)players[i]["level"];
			users[i].PictureString = (string)players[i]["picture"];
		}
		GetComponent<FacebookConnection>().SetFriends(users);
	}

	/// <summary>
	/// Brings the player's life sessions still running and the server's time to LifeManager; start
	/// is passed on, retry changes nothing in the request. The reply arrives on a later frame, as a
	/// web reply would.
	/// </summary>
	public void SessionRequest(bool start, bool retry)
	{
		StartCoroutine(SendSessions(GameServer.GetSessions(FB.UserId), start));
	}

	IEnumerator SendSessions(string json, bool start)
	{
		yield return null;
		JsonData reply = JsonMapper.ToObject(json);
		List<DbSession> sessions = new List<DbSession>();
		for(int i = 0; i < reply["sessions"].Count; i++)
		{
			DbSession session = new DbSession();
			session.ReservedUntil = ParseTime(reply["sessions"][i]["reservedUntil"]);
			sessions.Add(session);
		}
		GameObject.Find("LifeManager").GetComponent<LifeManager>().SetSessions(sessions, ParseTime(reply["time"]), start);
	}

	public void UserExit()
	{
		if(GetMode() == FacebookConnection.PlayMode.Facebook)
			GameServer.Exit(FB.UserId);
	}

	static DateTime ParseTime(JsonData time)
	{
		return DateTime.Parse((string)time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
	}
}
