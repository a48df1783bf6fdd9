/*
 * Drives the offline game end to end through its scenes. Each test seeds PlayerPrefs, launches,
 * taps level and menu buttons and steps simulated time, then checks the loaded scene, the
 * GameState, the saved progress and the lives left. Any save has to be written before StartGame or
 * Host.LoadFirstLevel, since the launch is where it gets read. The helpers look objects up by name
 * on every call, so after a scene change they reach the new scene's objects. Win, AssertOnMap and
 * AssertPlaying bundle the waits and checks that most tests repeat.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing offline: launch, title, map, picking and starting a level, winning, losing.
/// </summary>
public class PlayTests : GameTest
{
	/// <summary>
	/// Looks the object up at call time. A name missing from the loaded scene gives a null
	/// GameObject, and the GetComponent call then throws instead of returning null.
	/// </summary>
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Resolved again on every access, so a value read before a scene load is not reused
	/// afterwards.
	/// </summary>
	static LevelManager LM { get { return Get<LevelManager>("LevelManager"); } }
	static GoalManager Goal { get { return Get<GoalManager>("GoalManager"); } }
	static GameState.GState State { get { return GameState.GetState(); } }
	/// <summary>
	/// Level buttons are named by their number. The Background child's sprite name gives the
	/// button's look, which the tests expect as "Level Done", "Level Icon" or "Level Lock".
	/// </summary>
	static string Icon(int level) { return GameObject.Find(level.ToString()).transform.FindChild("Background").GetComponent<tk2dSprite>().spriteName; }
	static float Alpha(string level) { return GameObject.Find(level).transform.FindChild("Background").GetComponent<tk2dSprite>().color.a; }
	/// <summary>
	/// Compares positions by distance, within 0.01 world units.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.01f; }

	// Saved progress and lives spent (their refills 10 minutes ahead), as a last session left them.
	static void Save(int level, int spent)
	{
		PlayerPrefs.SetInt("CurrentLevel", level);
		// Each spent life i gets a refill time 10 + i minutes from now. Save(4, 2) writes slots 0
		// and 1 at +10 and +11 minutes, so Spent() then counts 2.
		for (int i = 0; i < spent; i++)
			PlayerPrefs.SetString("DateTime" + i, DateTime.UtcNow.AddMinutes(10 + i).ToString());
		PlayerPrefs.Save();
	}

	// Lives spent, from the saved refill times.
	static int Spent()
	{
		int n = 0;
		// Only slots 0 to 4 are checked, so the count runs from 0 to 5. An unset slot yields the
		// empty default, which fails TryParse and is not counted, and neither is a time already
		// past.
		for (int i = 0; i < 5; i++)
			if (DateTime.TryParse(PlayerPrefs.GetString("DateTime" + i, ""), out DateTime t) && t > DateTime.UtcNow)
				n++;
		return n;
	}

	static void Win()
	{
		Goal.CheckVictory();
		// 2.1 s is just past the delay the win-menu test pins down: no menu at 1.9 s, a menu at
		// 2.1 s.
		Run(2.1f);
	}

	static void AssertOnMap(int spent)
	{
		Assert.Equal("World", Application.loadedLevelName);
		Assert.Equal(spent, Spent());
	}

	static void AssertPlaying(int level, int spent)
	{
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.Equal(GameState.GState.Gameplay, State);
		Assert.Equal(level, LM.GetCurrentLevel());
		Assert.Equal(spent, Spent());
		// A live Player and no open end menu tell gameplay apart from a level whose win or lose
		// menu is up.
		Assert.NotNull(GameObject.Find("Player"));
		Assert.Null(GameObject.Find("WinMenu"));
		Assert.Null(GameObject.Find("LoseMenu"));
	}

	[Fact]
	public void LaunchGoesOfflineReadsTheSaveAndLoadsTheMap()
	{
		// Gold, an owned and selected cow, level 4 and one spent life are saved before launch, so
		// each assertion below checks a value that came from the save.
		PlayerPrefs.SetInt("Gold", 250);
		PlayerPrefs.SetInt("CowCharacter", 1);
		PlayerPrefs.SetInt("CurrentCharacter", 1);
		Save(4, 1);
		Host.LoadFirstLevel();
		// At 0.05 s the title scene is up and no play mode is chosen; by 0.15 s the map has loaded
		// in offline mode.
		Host.Run(0.05f);
		Assert.Equal("Start", Application.loadedLevelName);
		Assert.Equal(FacebookConnection.PlayMode.None, FacebookConnection.mode);
		Host.Run(0.1f);
		Assert.Equal("World", Application.loadedLevelName);
		Assert.Equal(FacebookConnection.PlayMode.Offline, FacebookConnection.mode);
		Assert.Equal(GameState.GState.WorldMap, State);
		Assert.Equal("Welcome!", TextBox.title);
		Assert.Equal(4, LM.GetCurrentMaxLevel());
		Assert.Equal(250, Get<GoldManager>("GoldManager").gold);
		Run(1);
		// Five lives less the one that Save marked spent.
		Assert.Equal("4", Get<tk2dTextMesh>("LifeCount").text);
		// The saved character (the cow, marked here) is the one brought into a level.
		Get<OfflineAssetBundles>("CharacterManager").cow.layer = 9;
		TapLevel(4);
		Assert.Equal(9, GameObject.Find("Player").layer);
	}

	[Fact]
	public void TitlePulsesThenFadesIntoTheMap()
	{
		Host.LoadFirstLevel();
		Host.Step(3);
		tk2dTextMesh prompt = Get<tk2dTextMesh>("Prompt");
		float a = prompt.color.a;
		Host.Step(3);
		// Between frame 3 and frame 6 the prompt's alpha must rise by at least 0.01.
		Assert.InRange(prompt.color.a, a + 0.01f, 1f);
		// Steps one frame at a time, so the fade checks below are timed from the frame World
		// loads.
		while (Application.loadedLevelName != "World")
			Host.Step();
		Run(0.5f);
		// Half a second in, the open level 1 button and the start backdrop are near half alpha and
		// the locked level 2 button near 0.2. After 0.6 s more the start camera is gone, level 1
		// is opaque and level 2 rests near 0.4.
		Assert.InRange(Alpha("1"), 0.45f, 0.55f);
		Assert.InRange(Alpha("2"), 0.18f, 0.22f);
		Assert.InRange(Get<tk2dSprite>("StartBackground").color.a, 0.45f, 0.55f);
		Run(0.6f);
		Assert.Null(GameObject.Find("StartCamera"));
		Assert.InRange(Alpha("1"), 1f, 1.02f);
		Assert.InRange(Alpha("2"), 0.4f, 0.41f);
	}

	[Fact]
	public void LevelButtonsShowDoneCurrentAndLocked()
	{
		// Progress at 3: levels 1 and 2 done, 3 current, 4 locked.
		Save(3, 0);
		StartGame();
		Assert.Equal(new[] { "Level Done", "Level Done", "Level Icon", "Level Lock" }, new[] { Icon(1), Icon(2), Icon(3), Icon(4) });
		GameObject arrow = GameObject.Find("LevelArrow");
		Assert.Same(GameObject.Find("3").transform, arrow.transform.parent);
		Assert.True(arrow.renderer.enabled);
		// Raising the level in place redraws the buttons and moves the arrow without reloading the
		// map.
		LM.SetCurrentLevel(5);
		Assert.Equal(new[] { "Level Done", "Level Icon", "Level Lock" }, new[] { Icon(4), Icon(5), Icon(6) });
		Assert.Same(GameObject.Find("5").transform, arrow.transform.parent);
	}

	[Fact]
	public void TapOnAPlayableLevelSpendsALifeAndStartsIt()
	{
		// With progress at 2, level 1 is a replay, yet starting it still costs a life.
		Save(2, 0);
		StartGame();
		TapLevel(1);
		AssertPlaying(1, 1);
	}

	[Fact]
	public void LockedLevelClickDenierAndCoinButtonStartNothing()
	{
		// No save, so only level 1 is open.
		StartGame();
		TapLevel(2);
		AssertOnMap(0);
		// The ClickDenier, then the coin button, lie over the level 1 button.
		GameObject one = GameObject.Find("1");
		GameObject.FindGameObjectWithTag("ClickDenier").transform.position = one.transform.position;
		TapLevel(1);
		AssertOnMap(0);
		// Maps the coin button from the 2D UI camera to a world point under the map camera and
		// moves the level 1 button there at its own depth. One tap then lands on both, and the
		// coin button takes it.
		Vector3 coin = GameObject.Find("WorldCam").camera.ScreenPointToRay(GameObject.Find("2DCam").camera.WorldToScreenPoint(GameObject.Find("BuyCoins").transform.position)).origin;
		one.transform.position = new Vector3(coin.x, coin.y, one.transform.position.z);
		TapLevel(1);
		AssertOnMap(0);
		Assert.Equal(GameState.GState.BuyGoldMenu, State);
	}

	[Fact]
	public void NoLifeLeftStartsNothing()
	{
		// All five refill times lie ahead, so no life is left.
		Save(1, 5);
		StartGame();
		TapLevel(1);
		AssertOnMap(5);
		Assert.Equal(GameState.GState.WorldMap, State);
	}

	[Fact]
	public void LevelStartPlacesTheCharacterAndTheCamera()
	{
		StartGame();
		TapLevel(1);
		// Start tile (0, 0, 0), lifted 0.4, then the first step along +z.
		Assert.True(Near(new Vector3(0, 0.4f, 2), GameObject.Find("Player").transform.position));
		Assert.Equal(5, GameObject.Find("GoalTile").GetComponent<TileNumber>().GetNumber());
		Assert.Null(GameObject.FindGameObjectWithTag("Ghost"));
		// The camera pivots on the tiles' centre and zooms out from 6 to 8.
		Camera cam = Camera.main;
		Assert.True(Near(new Vector3(10 / 6f, 0, 20 / 6f), cam.transform.parent.position));
		Assert.Equal("Rotation Object", cam.transform.parent.name);
		Assert.InRange(cam.orthographicSize, 6f, 6.2f);
		// After one second the zoom has ended at exactly 8.
		Run(1);
		Assert.Equal(8f, cam.orthographicSize);
		Assert.True(Near(new Vector3(4, 8.6f, 1), cam.transform.position));
	}

	[Fact]
	public void WinOpensTheMenuAndNextLevelSavesAndStartsIt()
	{
		StartGame();
		// The FrameTouch is added before the level loads and used after it, so it sits on the
		// LifeManager object, which outlives the scene change.
		FrameTouch touch = GameObject.Find("LifeManager").AddComponent<FrameTouch>();
		TapLevel(1);
		Goal.CheckVictory();
		Run(1.9f);
		Assert.Null(GameObject.Find("WinMenu"));
		Run(0.2f);
		Transform win = GameObject.Find("WinMenu").transform;
		Assert.Equal(GameState.GState.WinLoseMenu, State);
		Assert.Equal("Well done!\nLevel 1 Clear!", win.FindChild("MenuText").GetComponent<tk2dTextMesh>().text);
		Assert.False(win.FindChild("ShareBtn").gameObject.activeSelf);
		// Winning gives back the life that starting the level cost.
		Assert.Equal(0, Spent());
		// Tapped inside a frame, before the menu's own Update: the menu is not opened again. The level
		// loads at the end of that frame and starts in the next.
		touch.target = win.FindChild("NextLevelBtn").gameObject;
		Host.Step(2);
		// Next level saves the progress before loading, and the new start costs a life again.
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
		AssertPlaying(2, 1);
		Run(1);
		AssertPlaying(2, 1);
	}

	[Fact]
	public void WorldButtonSavesAndReturnsToTheMap_AReplayKeepsTheProgress()
	{
		Save(3, 0);
		StartGame();
		TapLevel(3);
		Win();
		TapMenu("WinMenu", "WorldBtn");
		AssertOnMap(0);
		Assert.Equal(GameState.GState.WorldMap, State);
		Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal("Level Done", Icon(3));
		Assert.Equal("Level Icon", Icon(4));
		TapLevel(1);
		Win();
		TapMenu("WinMenu", "NextLevelBtn");
		// Replaying level 1 leads to level 2 but leaves the saved progress and the maximum level
		// at 4.
		AssertPlaying(2, 1);
		Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(4, LM.GetCurrentMaxLevel());
	}

	[Fact]
	public void AMenuAskedOutsideGameplayOpensOnceGameplayIsBack()
	{
		StartGame();
		TapLevel(1);
		// With the gold menu open the state is no longer gameplay, so the win is held back. After
		// CloseGoldMenu, one frame later the win menu opens, and it fades in within 0.6 s.
		Messenger<bool>.Broadcast("BuyGoldMenu", false);
		Win();
		Assert.Null(GameObject.Find("WinMenu"));
		Messenger<bool>.Broadcast("CloseGoldMenu", false);
		Host.Step();
		Assert.Equal(GameState.GState.WinLoseMenu, State);
		Assert.Null(GameObject.Find("LoseMenu"));
		Run(0.6f);
		Assert.InRange(Get<tk2dSprite>("WinMenu").color.a, 1f, 1.05f);
		Assert.Equal(0, Spent());
	}

	[Fact]
	public void GameOverOpensTheLoseMenuAndRetryStartsAgain()
	{
		StartGame();
		FrameTouch touch = GameObject.Find("LifeManager").AddComponent<FrameTouch>();
		TapLevel(1);
		Goal.GameOver(false);
		// Losing opens its menu after about a second and keeps the spent life. Retry then costs
		// another, so two are spent.
		Run(1.1f);
		Assert.Equal("Out of moves!\nLevel 1", GameObject.Find("LoseMenu").transform.FindChild("MenuText").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(GameState.GState.WinLoseMenu, State);
		touch.target = GameObject.Find("LoseMenu").transform.FindChild("RetryBtn").gameObject;
		Host.Step(2);
		AssertPlaying(1, 2);
	}

	[Fact]
	public void StuckWorldButtonAndGameOverArguments()
	{
		StartGame();
		TapLevel(1);
		// A stuck player opens the lose menu within one frame, without the delay GameOver has.
		Messenger<bool>.Broadcast("PlayerStuck", true);
		Host.Step();
		Assert.Equal("You got stuck!\nLevel 1", GameObject.Find("LoseMenu").transform.FindChild("MenuText").GetComponent<tk2dTextMesh>().text);
		TapMenu("LoseMenu", "WorldBtn");
		AssertOnMap(1);
		Assert.Equal(GameState.GState.WorldMap, State);
		// Leaving for the map does not mark the level done.
		Assert.Equal("Level Icon", Icon(1));
		TapLevel(1);
		// GameOver(true) restarts the level directly with one more life spent, while
		// GameOver(false, true) returns to the map.
		Goal.GameOver(true);
		Run(1.1f);
		AssertPlaying(1, 3);
		Goal.GameOver(false, true);
		Run(1.1f);
		AssertOnMap(3);
	}

	[Fact]
	public void OnlyTheFirstEndOpensAMenuUntilMovesAreBought()
	{
		StartGame();
		TapLevel(1);
		// A victory after a game over opens no second menu. Buying moves resumes gameplay, after
		// which a win opens the win menu.
		Goal.GameOver(false);
		Goal.CheckVictory();
		Run(2.5f);
		Assert.NotNull(GameObject.Find("LoseMenu"));
		Assert.Null(GameObject.Find("WinMenu"));
		Goal.PlayerBoughtMoves();
		Run(0.5f);
		Assert.Equal(GameState.GState.Gameplay, State);
		Win();
		Assert.NotNull(GameObject.Find("WinMenu"));
		Assert.Equal(GameState.GState.WinLoseMenu, State);
	}
}
