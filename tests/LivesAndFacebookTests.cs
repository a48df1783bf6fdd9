using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Lives offline and from the game server.
/// </summary>
public class LivesTests : GameTest
{
	static string Text(string name) { return GameObject.Find(name).GetComponent<tk2dTextMesh>().text; }

	// The refill timer, mm:ss, in seconds.
	static int Timer() { string[] t = Text("LifeTimer").Split(':'); return int.Parse(t[0]) * 60 + int.Parse(t[1]); }

	/// <summary>
	/// DateTime.Parse reads what the game and Save wrote with ToString in the same culture. That
	/// text keeps whole seconds only, which is why the time checks allow a second or two of slack.
	/// </summary>
	static DateTime Pref(string key) { return DateTime.Parse(PlayerPrefs.GetString(key)); }

	// A saved time, minutes from now, in the game's own format.
	static void Save(string key, double minutes) { PlayerPrefs.SetString(key, DateTime.UtcNow.AddMinutes(minutes).ToString()); }

	internal static GoalManager Goal() { return GameObject.Find("GoalManager").GetComponent<GoalManager>(); }

	static LifeManager Lives() { return GameObject.Find("LifeManager").GetComponent<LifeManager>(); }

	[Fact]
	public void ALevelStartSpendsALifeForTwentyMinutesAndALossKeepsItSpent()
	{
		StartGame();
		Assert.Equal("5", Text("LifeCount"));
		Assert.Equal("Max", Text("LifeTimer"));
		DateTime before = DateTime.UtcNow;
		TapLevel(1);
		Assert.Equal("Level", Application.loadedLevelName);
		// Starting a level spends a life that ends 20 minutes (1200 s) later; the saved time drops
		// its fraction of a second, so the gap from before lands around 1200.
		Assert.InRange((Pref("DateTime0") - before).TotalSeconds, 1198, 1201);
		Assert.Equal(Pref("DateTime0"), Pref("LastSession"));

		// A loss keeps DateTime0 spent, so back on the map the count is one short and the timer
		// counts down to it from just under 20:00.
		Goal().GameOver(false);
		Run(1.5f);
		TapMenu("LoseMenu", "WorldBtn");
		Run(1f);
		Assert.Equal("World", Application.loadedLevelName);
		Assert.Equal("4", Text("LifeCount"));
		Assert.InRange(Timer(), 1190, 1200);
	}

	[Fact]
	public void ARetryChainsTwentyMinutesLaterAndAWinGivesBackOnlyTheLifeInUse()
	{
		StartGame();
		TapLevel(1);
		Goal().GameOver(false);
		Run(1.5f);
		TapMenu("LoseMenu", "RetryBtn");
		// A retry chains a second life onto the first, ending exactly 20 minutes after DateTime0
		// rather than 20 minutes from now.
		Assert.Equal(Pref("DateTime0").AddMinutes(20), Pref("DateTime1"));
		Assert.Equal(Pref("DateTime1"), Pref("LastSession"));

		// The win frees only DateTime1, the life in use; DateTime0 stays spent, so the map still
		// shows 4.
		Goal().CheckVictory();
		Run(2.5f);
		Assert.Equal(DateTime.MinValue, Pref("DateTime1"));
		TapMenu("WinMenu", "WorldBtn");
		Run(1f);
		Assert.Equal("4", Text("LifeCount"));
		Assert.InRange(Timer(), 1190, 1200);
	}

	[Fact]
	public void SavedLivesComeBackAtLaunchEndedOnesFreedAndTheChainGoesOnFromLastSession()
	{
		// Before launch there is one life running for 5 more minutes, one that ended a minute ago,
		// and a LastSession 5 minutes ahead. Launch counts 4 lives, times the running one at about
		// 300 s and frees the ended slot.
		Save("DateTime0", 5);
		Save("DateTime1", -1);
		Save("LastSession", 5);
		PlayerPrefs.Save();
		StartGame();
		Assert.Equal("4", Text("LifeCount"));
		Assert.InRange(Timer(), 290, 300);
		Assert.Equal(DateTime.MinValue, Pref("DateTime1"));

		DateTime last = Pref("LastSession");
		TapLevel(1);
		Assert.Equal(last.AddMinutes(20), Pref("DateTime1"));
	}

	[Fact]
	public void RemoveSingleSessionFreesTheLatestAndDeleteAllSessionsEveryOne()
	{
		// Three running lives leave 2. RemoveSingleSession frees DateTime1, the one that ends last
		// (45 minutes), giving 3; DeleteOfflineSessions then frees every slot.
		Save("DateTime0", 25);
		Save("DateTime1", 45);
		Save("DateTime2", 5);
		PlayerPrefs.Save();
		StartGame();
		Assert.Equal("2", Text("LifeCount"));
		Lives().RemoveSingleSession();
		Run(1f);
		Assert.Equal(DateTime.MinValue, Pref("DateTime1"));
		Assert.NotEqual(DateTime.MinValue, Pref("DateTime0"));
		Assert.Equal("3", Text("LifeCount"));

		Lives().DeleteOfflineSessions();
		Run(1f);
		Assert.Equal(DateTime.MinValue, Pref("DateTime0"));
		Assert.Equal(DateTime.MinValue, Pref("DateTime2"));
		Assert.Equal("5", Text("LifeCount"));
		Assert.Equal("Max", Text("LifeTimer"));
	}

	/// <summary>
	/// This fixed instant is handed to GameServer.SetTime, so the session times below are set
	/// relative to it rather than to the clock.
	/// </summary>
	static readonly DateTime t = new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc);

	[Fact]
	public void ServerSessionsSetTheLivesAndTheTimerAsksAgainWhenItRunsOut()
	{
		FacebookTests.SignIn();
		GameServer.SetTime(t);
		// The sessions ending 130 s and 70 s after t are still running, and the one 10 s before t
		// has ended, so two lives are out and 3 remain.
		GameServer.AddSession("p1", t.AddSeconds(130));
		GameServer.AddSession("p1", t.AddSeconds(70));
		GameServer.AddSession("p1", t.AddSeconds(-10));
		GameObject.Find("ServerConnector").GetComponent<ServerRequests>().SessionRequest(false, false);
		Host.Step(2);
		Assert.Equal("3", Text("LifeCount"));
		// The timer reads 5 s past the soonest running end: 70 s gives 75 s, shown as 01:15.
		// DateTime0 holds the session that ends last.
		Assert.Equal("01:15", Text("LifeTimer"));
		Assert.Equal(t.AddSeconds(130).ToString(), PlayerPrefs.GetString("DateTime0"));

		// The timer runs out and asks again: one session is left, and the timer follows it.
		GameServer.SetTime(t.AddSeconds(80));
		Run(76f);
		Assert.Equal("4", Text("LifeCount"));
		Assert.InRange(Timer(), 53, 55);
		GameServer.SetTime(t.AddSeconds(140));
		Run(56f);
		Assert.Equal("5", Text("LifeCount"));
		Assert.Equal("Max", Text("LifeTimer"));

		// A life lost with no session left to time it: a whole life time is counted, with no new request.
		Lives().SetSessions(new List<DbSession> { null }, t.AddSeconds(140), false);
		Host.Step(3);
		Assert.Equal("4", Text("LifeCount"));
		// A whole life of 1200 s plus the same 5 s gives 1205, less a frame or so.
		Assert.InRange(Timer(), 1204, 1205);
	}

	[Fact]
	public void TheTimerGoesToTheSoonestSessionAndDuringALevelTheLifeInUseStillShows()
	{
		FacebookTests.SignIn();
		TapLevel(1);
		GameServer.SetTime(t);
		GameServer.AddSession("p1", t.AddSeconds(100));
		GameServer.AddSession("p1", t.AddSeconds(40));
		GameObject.Find("ServerConnector").GetComponent<ServerRequests>().SessionRequest(false, false);
		Host.Step(2);
		// Two sessions are running, yet during the level the count reads 4. The timer is the
		// soonest end, 40 s, plus 5 s, shown as 00:45.
		Assert.Equal("4", Text("LifeCount"));
		Assert.Equal("00:45", Text("LifeTimer"));
		// The slots are written latest end first: DateTime0 is the 100 s session and DateTime1 the
		// 40 s one.
		Assert.Equal(t.AddSeconds(100).ToString(), PlayerPrefs.GetString("DateTime0"));
		Assert.Equal(t.AddSeconds(40).ToString(), PlayerPrefs.GetString("DateTime1"));
	}
}

/// <summary>
/// Facebook mode: sign-in and friends on the map, invites, share and completion.
/// </summary>
public class FacebookTests : GameTest
{
	static FacebookConnection Connection() { return GameObject.Find("ServerConnector").GetComponent<FacebookConnection>(); }

	// A PNG's signature and IHDR header, as much as a picture's size needs.
	static string Png(int width, int height)
	{
		byte[] b = new byte[33];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
		// The width and height go big-endian into bytes 16 to 23. The bytes after 25 stay zero,
		// and all 33 bytes are passed on as Base64.
		BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(16), width);
		BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(20), height);
		b[24] = 8; b[25] = 6;
		return Convert.ToBase64String(b);
	}

	// Launch; once offline play has loaded the map, the player signs in (as the title allows until
	// it has faded out) with the account given to the stand-in.
	internal static void SignIn(params FbAccount[] friends)
	{
		// SignIn(null) passes a null array, so no account is given to FB and the sign-in fails;
		// SignIn() passes an empty array, which gives an account with no friends.
		if (friends != null)
			FB.SetAccount("p1", "Ann", "Lee", friends);
		Host.LoadFirstLevel();
		Run(0.2f);
		Connection().LoadFacebookConnection();
		// This waits at most 600 frames, 10 s at the default 1/60 s, for the title camera to go.
		for (int i = 0; i < 600 && GameObject.Find("StartCamera") != null; i++)
			Host.Step();
		Run(1f);
	}

	static GameObject Thumb(int level, int i) { return GameObject.Find(level.ToString()).transform.FindChild("Thumbnail-" + i).gameObject; }

	static FbAccount Friend(string id, int level, int size = 16)
	{
		GameServer.SetPlayer(id, level, Png(size, size));
		// The names become "F"+id and "L"+id, which is why the tooltip for f1 reads "Ff1 Lf1".
		return new FbAccount(id, "F" + id, "L" + id);
	}

	[Fact]
	public void QuittingTellsTheServerThePlayerLeftOnlyInFacebookMode()
	{
		SignIn();
		Host.Quit();
		Assert.Equal(new[] { "p1" }, GameServer.Exits);
		GameObject.Find("ServerConnector").GetComponent<ServerRequests>().SetMode(FacebookConnection.PlayMode.Offline);
		Host.Quit();
		Assert.Single(GameServer.Exits);
	}

	[Fact]
	public void SignInPlacesEachFriendsPictureOnTheirLevelWithTheirName()
	{
		// f1 is on level 3 with a 16-pixel picture, and level 3's second thumbnail stays hidden.
		// f2's level 25 shows on level 20's button with its 8-pixel picture.
		SignIn(Friend("f1", 3, 16), Friend("f2", 25, 8));
		Assert.Equal("Ann Lee", FacebookConnection.User_Name);
		Assert.True(Connection().GetIsDoneWithFriends());
		Assert.True(Thumb(3, 0).renderer.enabled);
		Assert.Equal(16, Thumb(3, 0).renderer.material.mainTexture.width);
		Assert.False(Thumb(3, 1).renderer.enabled);
		Assert.Equal(8, Thumb(20, 0).renderer.material.mainTexture.width);

		Host.SetPointer(GameObject.Find("WorldCam").camera.WorldToScreenPoint(Thumb(3, 0).transform.position));
		Host.Step(10);
		Assert.Equal("Ff1 Lf1", Thumb(3, 0).transform.FindChild("TooltipParent").FindChild("Text").GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void AtMostFourALevelAndFriendsBackOnTheMapAfterALevel()
	{
		// Five players are on level 2, plus f6, who has no entry on the game server. Four
		// thumbnails are shown, both before and after a lost level reloads the map.
		SignIn(Friend("f1", 2), Friend("f2", 2), Friend("f3", 2), Friend("f4", 2), Friend("f5", 2), new FbAccount("f6", "No", "Player"));
		Assert.True(Connection().GetIsDoneWithFriends());
		for (int i = 0; i < 4; i++)
			Assert.True(Thumb(2, i).renderer.enabled);

		TapLevel(1);
		LivesTests.Goal().GameOver(false, true);
		Run(2f);
		Assert.Equal("World", Application.loadedLevelName);
		for (int i = 0; i < 4; i++)
			Assert.True(Thumb(2, i).renderer.enabled);
	}

	[Fact]
	public void AFailedSignInPlacesNobodyAndAWinPostsNoCompletion()
	{
		// f1 exists on the server, yet with no account nobody is placed, and a win posts no
		// completion even though the share button is active.
		GameServer.SetPlayer("f1", 1, Png(4, 4));
		SignIn(null);
		Run(2f);
		Assert.False(Connection().GetIsDoneWithFriends());
		Assert.False(Thumb(1, 0).renderer.enabled);

		TapLevel(1);
		LivesTests.Goal().CheckVictory();
		Run(2.5f);
		Assert.True(GameObject.Find("WinMenu").transform.FindChild("ShareBtn").gameObject.activeSelf);
		Assert.Empty(FB.Posts);
	}

	[Fact]
	public void TheInviteButtonSendsTheRequestUnderTheInviteMenuAndItsAnswerClosesIt()
	{
		SignIn();
		GameObject loading = GameObject.Find("2DCam").transform.FindChild("LoadingScreen").FindChild("Background").gameObject;
		// The request goes out within the tap itself, before any frame, and the next frame's
		// answer returns to WorldMap and hides the loading screen.
		Tap(GameObject.Find("InviteButton"), GameObject.Find("WorldCam").camera);
		Assert.Equal(GameState.GState.InviteMenu, GameState.GetState());
		Assert.True(loading.activeSelf);
		Assert.Equal("Invite your friends!", Assert.Single(FB.AppRequests).Title);

		Host.Step();
		Assert.Equal(GameState.GState.WorldMap, GameState.GetState());
		Assert.False(loading.activeSelf);
	}

	[Fact]
	public void OfflineTheInviteButtonHides()
	{
		StartGame();
		Run(1f);
		Assert.Null(GameObject.Find("InviteButton"));
	}

	[Fact]
	public void NoInviteFromTheGoldShopAndInvitePeopleSendsWithoutAMenu()
	{
		SignIn();
		GameObject invite = GameObject.Find("InviteButton");
		// With the gold shop open, tapping the invite button sends nothing; calling InvitePeople
		// directly sends one request and leaves the shop's state unchanged.
		Tap(GameObject.Find("BuyCoins"), GameObject.Find("2DCam").camera);
		Assert.Equal(GameState.GState.BuyGoldMenu, GameState.GetState());
		Tap(invite, GameObject.Find("WorldCam").camera);
		Host.Step();
		Assert.Empty(FB.AppRequests);

		Connection().InvitePeople();
		Host.Step();
		Assert.Single(FB.AppRequests);
		Assert.Equal(GameState.GState.BuyGoldMenu, GameState.GetState());
	}

	[Fact]
	public void AWinPostsTheCompletionAndShareFeedsTheLevel()
	{
		SignIn();
		TapLevel(1);
		LivesTests.Goal().CheckVictory();
		Run(2.5f);
		FbPost post = Assert.Single(FB.Posts);
		Assert.EndsWith("Complete1.html", post.FormData["level"]);
		Assert.Equal(FB.AccessToken, post.FormData["access_token"]);

		TapMenu("WinMenu", "ShareBtn");
		FbFeed feed = Assert.Single(FB.Feeds);
		Assert.Equal("p1", feed.ToId);
		// The trailing space keeps a caption about level 10 or above from matching.
		Assert.Contains("level 1 ", feed.LinkCaption);
	}
}
