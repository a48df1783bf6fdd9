/*
 * Drives the game's menus the way a player would, through taps, pointer moves and broadcast
 * messages, then checks scene objects, saved preferences and GameState. Helpers resolve
 * slash-separated scene paths, pick the camera that draws a target, and record the bool messages a
 * test body triggers. Every test first starts the game, and some also open a level through
 * StartLevel1. Options buttons are reached through Press, which hovers before it taps, and
 * tooltips through Point, which steps frames after moving the pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus: gold shop, options, loading overlay and list, tooltips.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Only the first segment goes through GameObject.Find, which sees active objects only. The
	/// rest are walked by child name, so inactive children under an active root, such as the closed
	/// shop, are still reached. A missing segment ends in a null reference rather than a null
	/// result.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		Transform t = GameObject.Find(names[0]).transform;
		for (int i = 1; i < names.Length; i++)
			t = t.FindChild(names[i]);
		return t.gameObject;
	}

	static Camera Cam(string name) { return GameObject.Find(name).camera; }

	/// <summary>
	/// With no argument this returns the shop menu itself; with a name it returns that child, e.g.
	/// "Close" becomes ".../BuyGoldMenu/Close".
	/// </summary>
	static GameObject Shop(string button = null) { return Find("BuyGoldCamera/Anchor/Graphics/BuyGoldMenu" + (button == null ? "" : "/" + button)); }

	static void TapCoins() { Tap(Find("2DCam/TopRightAnchor/Coins/BuyCoins"), Cam("2DCam")); }

	static string Text(GameObject g) { return g.GetComponent<tk2dTextMesh>().text; }

	// The options panel hit-tests only buttons the pointer already hovers, as its poll saw them.
	static void Press(string path)
	{
		GameObject target = Find(path);
		Host.SetPointer(Cam("MenuCam").WorldToScreenPoint(target.transform.position));
		// The 0.2 s run lets the hover poll see the pointer before the tap arrives.
		Run(0.2f);
		Tap(target, Cam("MenuCam"));
	}

	/// <summary>
	/// Moves the pointer onto the target without tapping, then steps six frames so the hover check
	/// can show or hide a tooltip.
	/// </summary>
	static void Point(GameObject target, Camera cam)
	{
		Host.SetPointer(cam.WorldToScreenPoint(target.transform.position));
		Host.Step(6);
	}

	// What the messages named carry while body runs.
	static List<string> Hear(Action body, params string[] events)
	{
		List<string> heard = new List<string>();
		List<Callback<bool>> added = new List<Callback<bool>>();
		foreach (string e in events)
		{
			// Each foreach iteration has its own e, so each listener tags its own event name.
			Callback<bool> c = v => heard.Add(e + " " + v);
			Messenger<bool>.AddListener(e, c);
			added.Add(c);
		}
		try { body(); }
		finally
		{
			// Removal pairs events[i] with added[i], which holds because both were filled in the
			// same order.
			for (int i = 0; i < events.Length; i++)
				Messenger<bool>.RemoveListener(events[i], added[i]);
		}
		return heard;
	}

	/// <summary>
	/// Pass false when the caller has already started the game and needs the world map first, as
	/// the last test does.
	/// </summary>
	static void StartLevel1(bool launch = true)
	{
		if (launch)
			StartGame();
		TapLevel(1);
		Run(2f);
	}

	[Fact]
	public void CoinButtonOpensTheShopWhosePacksStayUnpaid()
	{
		PlayerPrefs.SetInt("Gold", 250);
		StartGame();
		GoldManager gold = GameObject.Find("GoldManager").GetComponent<GoldManager>();
		Assert.Equal(250, gold.gold);
		// Cleared first so the later check sees only the four requests made here.
		BillingManager.requested.Clear();

		TapCoins();
		Assert.Equal(GameState.GState.BuyGoldMenu, GameState.GetState());
		Assert.True(Shop().activeInHierarchy);
		Assert.Equal("Would you like to buy gold?", Text(Shop("Text")));

		foreach (string pack in new[] { "100Gold", "250Gold", "600Gold", "1300Gold" })
			Tap(Shop(pack), Cam("BuyGoldCamera"));
		// Each pack tap records its product id in tap order, while gold stays at 250.
		Assert.Equal(new[] { "gold100", "gold250", "gold600", "gold1300" }, BillingManager.requested);
		Assert.Equal(250, gold.gold);
		Assert.Equal(GameState.GState.BuyGoldMenu, GameState.GetState());

		// Closed from the world map, the shop returns to WorldMap and announces MenuOpen false
		// exactly once.
		List<string> heard = Hear(() => { Tap(Shop("Close"), Cam("BuyGoldCamera")); Run(1f); }, "MenuOpen");
		Assert.Equal(GameState.GState.WorldMap, GameState.GetState());
		Assert.False(Shop().activeSelf);
		Assert.Equal(new[] { "MenuOpen False" }, heard);
	}

	[Fact]
	public void OptionsPanelSetsShadowsAndHoldToRun()
	{
		StartLevel1();
		Light light = GameObject.Find("Directional Light").GetComponent<Light>();
		CanWalkManager canWalk = GameObject.Find("CanWalk").GetComponent<CanWalkManager>();
		// A first start saves the defaults: hard shadows, no hold-to-run.
		Assert.Equal(LightShadows.Hard, light.shadows);
		// The -1 default tells a saved 0 apart from a missing key.
		Assert.Equal(0, PlayerPrefs.GetInt("HoldMouseToRun", -1));
		Assert.False(Find("MenuCam/Anchor/Options/OptionsBG").activeSelf);

		Press("MenuCam/Anchor/Options");
		Assert.True(Find("MenuCam/Anchor/Options/OptionsBG").activeSelf);
		Press("MenuCam/Anchor/Options/OptionsBG/ShadowOptionButton");
		Press("MenuCam/Anchor/Options/OptionsBG/ShadowOptionButton/ShadowOption/3 - Soft");
		Assert.Equal(LightShadows.Soft, light.shadows);
		// The saved value is one below the entry's leading number: "3 - Soft" stores 2, and "2 -
		// Hard" stores 1 in a later test.
		Assert.Equal(2, PlayerPrefs.GetInt("ShadowOption"));
		Press("MenuCam/Anchor/Options/OptionsBG/MovementOptionButton");
		Press("MenuCam/Anchor/Options/OptionsBG/MovementOptionButton/MovementOption/1 - Run");
		Assert.Equal(1, PlayerPrefs.GetInt("HoldMouseToRun"));
		Assert.Equal(1, canWalk.option);
		Press("MenuCam/Anchor/Options");
		Assert.False(Find("MenuCam/Anchor/Options/OptionsBG").activeSelf);
	}

	[Fact]
	public void LoadingOverlayShowsAndHides()
	{
		StartGame();
		// An empty text shows "Loading"; a non-empty one replaces it, as the next broadcast shows.
		Messenger<string>.Broadcast("StartLoading", "");
		Assert.True(Find("2DCam/LoadingScreen/Background").activeSelf);
		Assert.Equal("Loading", Text(Find("2DCam/LoadingScreen/LoadingText")));
		Messenger<string>.Broadcast("StartLoading", "Inviting");
		Assert.Equal("Inviting", Text(Find("2DCam/LoadingScreen/LoadingText")));
		Messenger<bool>.Broadcast("StopLoading", true);
		Assert.False(Find("2DCam/LoadingScreen/Background").activeSelf);
		Assert.False(Find("2DCam/LoadingScreen/LoadingText").activeSelf);
	}

	[Fact]
	public void PointingAtALevelShowsItsTooltip()
	{
		StartGame();
		// The map's fresh tooltip waits hidden until something is pointed at.
		Assert.Null(GameObject.Find("TooltipParent"));
		GameObject level = Find("WorldCam/Anchor/Graphics/3/Background");
		Point(level, Cam("WorldCam"));
		GameObject tip = GameObject.Find("TooltipParent");
		Assert.NotNull(tip);
		Assert.Equal("Level 3", Text(tip.transform.FindChild("Text").gameObject));
		// The base is sized to the text: 210 by 100 here, and 1020 by 100 for the longer lives
		// text in the last test.
		Assert.Equal(new Vector2(210, 100), tip.transform.FindChild("Tooltip_Base").GetComponent<tk2dSlicedSprite>().dimensions);
		Assert.Same(level.transform, tip.transform.parent);
		// Moving the pointer away from the level removes the tooltip once the frames run.
		Host.SetPointer(Vector3.zero);
		Host.Step(6);
		Assert.Null(GameObject.Find("TooltipParent"));
	}

	[Fact]
	public void MessageOpensOverSubStatesAndCloseRoutesThem()
	{
		StartLevel1();
		Assert.Equal(GameState.GState.Gameplay, GameState.GetState());
		TapCoins();
		Assert.Equal(GameState.GState.BuyGoldMenu, GameState.GetState());
		// A close by message that asks no MenuOpen false sends none.
		List<string> heard = Hear(() => { Messenger<bool>.Broadcast("CloseGoldMenu", false); Run(1f); }, "MenuOpen");
		Assert.Empty(heard);
		// The close still returns to Gameplay, the state before the shop opened.
		Assert.Equal(GameState.GState.Gameplay, GameState.GetState());

		// Asked for moves (as GoalManager's BuyMovesPressed sets it): the coin button is off, the message opens.
		GameState.SetState(GameState.GState.GoldConfirmationMenu, GameState.SubGState.BuyMoves);
		TapCoins();
		Assert.False(Shop().activeSelf);
		Messenger<bool>.Broadcast("BuyGoldMenu", true);
		Assert.Equal(GameState.GState.BuyGoldMenu, GameState.GetState());
		// When opened by message while moves are being bought, the text gains a "Not Enough Gold!"
		// line.
		Assert.Equal("Not Enough Gold!\nWould you like to buy gold?", Text(Shop("Text")));
		heard = Hear(() => Messenger<bool>.Broadcast("CloseGoldMenu", false), "OpenBuyMovesConfirmation", "OpenBuyLivesConfirmation");
		// The close passes its own bool on, so false in gives OpenBuyMovesConfirmation False out,
		// and the lives confirmation is not sent.
		Assert.Equal(new[] { "OpenBuyMovesConfirmation False" }, heard);
		Assert.Equal(GameState.GState.GoldConfirmationMenu, GameState.GetState());

		// Asked for lives: Close sends the lives confirmation.
		GameState.SetState(GameState.GState.Gameplay, GameState.SubGState.None);
		GameState.SetState(GameState.GState.GoldConfirmationMenu, GameState.SubGState.BuyLives);
		Messenger<bool>.Broadcast("BuyGoldMenu", true);
		heard = Hear(() => Tap(Shop("Close"), Cam("BuyGoldCamera")), "OpenBuyMovesConfirmation", "OpenBuyLivesConfirmation");
		Assert.Equal(new[] { "OpenBuyLivesConfirmation True" }, heard);
		Assert.Equal(GameState.GState.GoldConfirmationMenu, GameState.GetState());
		Assert.False(Shop().activeSelf);
	}

	[Fact]
	public void SavedChoicesComeBackAndTheWindowsExcludeEachOther()
	{
		// These are saved before the start so the loaded values apply: ShadowOption 0 gives no
		// shadows, and HoldMouseToRun 1 sets the walk option to 1.
		PlayerPrefs.SetInt("ShadowOption", 0);
		PlayerPrefs.SetInt("HoldMouseToRun", 1);
		StartLevel1();
		const string panel = "MenuCam/Anchor/Options/OptionsBG/";
		Light light = GameObject.Find("Directional Light").GetComponent<Light>();
		CanWalkManager canWalk = GameObject.Find("CanWalk").GetComponent<CanWalkManager>();
		Assert.Equal(LightShadows.None, light.shadows);
		Assert.Equal(1, canWalk.option);

		Press("MenuCam/Anchor/Options");
		Press(panel + "MovementOptionButton");
		Assert.Equal("Checkbox Checked", Find(panel + "MovementOptionButton/MovementOption/1 - Run").GetComponent<tk2dSprite>().spriteName);
		// Pressing a checked entry unchecks it, saves 0 and clears the walk option.
		Press(panel + "MovementOptionButton/MovementOption/1 - Run");
		Assert.Equal(0, PlayerPrefs.GetInt("HoldMouseToRun"));
		Assert.Equal(0, canWalk.option);
		Assert.Equal("Checkbox", Find(panel + "MovementOptionButton/MovementOption/1 - Run").GetComponent<tk2dSprite>().spriteName);

		Press(panel + "ShadowOptionButton");
		// Opening one list hides the other, and the last check shows the same in reverse.
		Assert.False(Find(panel + "MovementOptionButton/MovementOption").activeSelf);
		Assert.Equal("Checkbox Checked", Find(panel + "ShadowOptionButton/ShadowOption/1 - None").GetComponent<tk2dSprite>().spriteName);
		Press(panel + "ShadowOptionButton/ShadowOption/2 - Hard");
		Assert.Equal(LightShadows.Hard, light.shadows);
		Assert.Equal(1, PlayerPrefs.GetInt("ShadowOption"));
		Assert.Equal("Checkbox", Find(panel + "ShadowOptionButton/ShadowOption/1 - None").GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("Checkbox Checked", Find(panel + "ShadowOptionButton/ShadowOption/2 - Hard").GetComponent<tk2dSprite>().spriteName);
		Press(panel + "MovementOptionButton");
		Assert.False(Find(panel + "ShadowOptionButton/ShadowOption").activeSelf);
	}

	[Fact]
	public void LoadingTextListsEntriesAndFadesFinishedOnes()
	{
		StartGame();
		LoadingText list = GameObject.Find("LoadingList").GetComponent<LoadingText>();
		int map = list.AddLoadingText("Map");
		int friends = list.AddLoadingText("Friends");
		Assert.Equal(map + 1, friends);
		list.UpdateProgress(friends, 0.5f, false);
		list.UpdateProgress(map, 1f, true);
		// A finished entry takes no more progress.
		list.UpdateProgress(map, 0.2f, false);
		// After 0.35 s the finished Map line's colour code has a last hex digit below F, while
		// Friends keeps FFFF. The regex also checks both percentages and the line order.
		Run(0.35f);
		string text = Text(GameObject.Find("LoadingList"));
		// Each line carries its own colour: only the finished one fades.
		Assert.Matches(@"\^cFFF[0-9A-E] Map - 100%\n \^cFFFF Friends - 50%$", text);
		// By then the faded Map line has left the list, while the unfinished one stays.
		Run(2.5f);
		Assert.DoesNotContain("Map", Text(GameObject.Find("LoadingList")));
		Assert.Contains("Friends - 50%", Text(GameObject.Find("LoadingList")));
	}

	[Fact]
	public void TheListStartsAgainAfterALevelLoad()
	{
		StartGame();
		// Level 1's screen point is taken on the world map, before the level replaces it.
		Vector3 levelOne = Cam("WorldCam").WorldToScreenPoint(Find("WorldCam/Anchor/Graphics/1/Background").transform.position);
		StartLevel1(false);
		Assert.Null(GameObject.Find("TooltipParent"));
		// Pointing where level 1 was brings no tooltip, so the map's targets are gone after the
		// load.
		Host.SetPointer(levelOne);
		Host.Step(6);
		Assert.Null(GameObject.Find("TooltipParent"));
		// The lives, kept across levels, register again.
		Point(Find("2DCam/TopLeftAnchor/Graphics/LivesSprite/LifeCount"), Cam("2DCam"));
		GameObject tip = GameObject.Find("TooltipParent");
		Assert.Equal("Amount of lives you currently have", Text(tip.transform.FindChild("Text").gameObject));
		Assert.Equal(new Vector2(1020, 100), tip.transform.FindChild("Tooltip_Base").GetComponent<tk2dSlicedSprite>().dimensions);
	}
}
