/*
 * Exercises the game's parts directly: the GameState machine with its history and override, the
 * Messenger event bus, and the tile, pool and camera components. These are built either from a
 * loaded level or from bare objects assembled with Levels helpers. Tests call public methods or
 * broadcast messages, then advance time with Run or Host.Step so frame-driven behaviour moves on
 * before the asserts. Vectors and rotations are compared within 0.01, and ChangingStateDebug
 * messages show which state changes were accepted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GS = GameState.GState;
using Sub = GameState.SubGState;
using Dir = OneWayTile.TileDirection;
using Face = TileGate.FacingDirection;
using Kind = BufferMovement.MovementType;

/// <summary>
/// The parts a caller uses, started by their calls and messages, frames running.
/// </summary>
public class PartsTests : GameTest
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
	}

	/// <summary>
	/// Rotations are compared by where each one sends the vector (1,2,3), so q and -q, which are
	/// the same rotation, count as equal.
	/// </summary>
	static void Near(Quaternion expected, Quaternion actual) { Near(expected * new Vector3(1, 2, 3), actual * new Vector3(1, 2, 3)); }

	/// <summary>
	/// Loads each named clip from "Sound/Effects/FallingTile-" plus the name, as objects, so the
	/// array can be compared in order with the played list.
	/// </summary>
	static object[] Clips(params string[] names) { return Array.ConvertAll(names, n => (object)Resources.Load("Sound/Effects/FallingTile-" + n)); }

	static FallingTile Falling(out GameObject middle, out GameObject sides)
	{
		// Builds a 2 by 0.4 by 2 box with an AudioSource. Its "Middle" and "Sides" children carry
		// renderers and are handed back through out parameters, so tests can watch their positions
		// and visibility.
		GameObject g = Levels.Box(Levels.Obj("FallingTile"), 2, 0.4f, 2).Add<AudioSource>();
		middle = Levels.Obj("Middle", g).Add<MeshRenderer>();
		sides = Levels.Obj("Sides", g).Add<MeshRenderer>();
		return g.AddComponent<FallingTile>();
	}

	static List<string> HearStates(Action body)
	{
		// A refused change sends no message, so the recorded list shows which steps were taken.
		// The finally block removes the listener even when body throws.
		List<string> said = new List<string>();
		Callback<string> log = said.Add;
		Messenger<string>.AddListener("ChangingStateDebug", log);
		try { body(); }
		finally { Messenger<string>.RemoveListener("ChangingStateDebug", log); }
		return said;
	}

	[Fact]
	public void GameStateTakesAllowedStepsKeepsThreeBackAndOverrides()
	{
		// The first Gameplay is refused, as its missing message shows. So is the WorldMap after
		// the second Gameplay, which the next test's table forbids. BuyMoves is the only substate
		// announced, and the later None and WinLoseMenu leave it in place.
		GS[] states = { GS.Gameplay, GS.WorldMap, GS.Gameplay, GS.WorldMap, GS.BuyGoldMenu, GS.Gameplay };
		Sub[] subs = { Sub.Gameplay, Sub.None, Sub.BuyMoves, Sub.WorldMap, Sub.None, Sub.WinLoseMenu };
		List<string> said = HearStates(() =>
		{
			for (int i = 0; i < states.Length; i++)
				GameState.SetState(states[i], subs[i]);
		});
		Assert.Equal(new[] { "Setting State: WorldMap", "Setting SubState: BuyMoves", "Setting State: Gameplay", "Setting State: BuyGoldMenu", "Setting State: Gameplay" }, said);
		Assert.Equal(Sub.BuyMoves, GameState.GetSubState());
		// History keeps the three states before the current one, newest at 0: BuyGoldMenu,
		// Gameplay, WorldMap. An index of 9 is clamped to the oldest, 2, and -3 to the newest, 0.
		Assert.Equal(new[] { GS.BuyGoldMenu, GS.Gameplay, GS.WorldMap, GS.WorldMap, GS.BuyGoldMenu }, Array.ConvertAll(new[] { 0, 1, 2, 9, -3 }, GameState.GetPreviousStateByNum));
		Assert.Equal(GS.Gameplay, GameState.GetLastPlayableState());
		// While an override is set, SetToPreviousState leaves the state at QuitMenu.
		// SetOverrideToPreviousState swaps between the override and the state it covered: Gameplay
		// first, then QuitMenu again.
		GameState.SetOverrideState(GS.QuitMenu);
		GameState.SetToPreviousState();
		Assert.Equal(GS.QuitMenu, GameState.GetState());
		GameState.SetOverrideToPreviousState();
		Assert.Equal(GS.Gameplay, GameState.GetState());
		GameState.SetOverrideToPreviousState();
		Assert.Equal(GS.QuitMenu, GameState.GetState());
	}

	[Fact]
	public void EachStateLeadsOnlyToItsListedStates()
	{
		// Each row holds a state, a colon, then its allowed targets, each wrapped in commas so the
		// Contains check matches whole names only. States with no row, such as QuitMenu, may lead
		// nowhere.
		string[] table = ("Start:,WorldMap,|WorldMap:,Gameplay,BuyGoldMenu,GoldConfirmationMenu,InviteMenu,|Gameplay:,WinLoseMenu,GoldConfirmationMenu,GameMenu,BuyGoldMenu,InviteMenu,BuyGuideMenu,"
			+ "|WinLoseMenu:,WorldMap,GoldConfirmationMenu,Gameplay,|GameMenu:,Gameplay,WorldMap,|GoldConfirmationMenu:,BuyGoldMenu,Gameplay,WorldMap,WinLoseMenu,"
			+ "|BuyGoldMenu:,Gameplay,WorldMap,GoldConfirmationMenu,BuyGuideMenu,|InviteMenu:,GameMenu,WorldMap,|BuyGuideMenu:,Gameplay,WorldMap,BuyGoldMenu,").Split('|');
		foreach (GS from in Enum.GetValues<GS>())
			foreach (GS to in Enum.GetValues<GS>())
			{
				// The override forces the starting state regardless of the rules, so every pair
				// can be tried.
				GameState.SetOverrideState(from);
				string row = Array.Find(table, r => r.StartsWith(from + ":"));
				bool listed = row != null && row.Contains("," + to + ",");
				Assert.True(listed == HearStates(() => GameState.SetState(to, Sub.None)).Contains("Setting State: " + to), from + " to " + to);
				Assert.Equal(listed ? to : from, GameState.GetState());
			}
	}

	[Fact]
	public void MessengerCallsEachArityUntilRemovedAndRefusesOtherSignatures()
	{
		List<string> heard = new List<string>();
		Callback c0 = () => heard.Add("0");
		Callback<int> c1 = a => heard.Add("1:" + a), c1b = a => heard.Add("1b:" + a);
		Callback<int, string> c2 = (a, b) => heard.Add("2:" + a + b);
		Callback<int, string, bool> c3 = (a, b, c) => heard.Add("3:" + a + b + c);
		Action all = () =>
		{
			Messenger.Broadcast("Event0");
			Messenger<int>.Broadcast("Event1", 7);
			Messenger<int, string>.Broadcast("Event2", 1, "a");
			Messenger<int, string, bool>.Broadcast("Event3", 2, "b", true);
		};
		Messenger.AddListener("Event0", c0);
		Messenger<int>.AddListener("Event1", c1);
		Messenger<int>.AddListener("Event1", c1b);
		Messenger<int, string>.AddListener("Event2", c2);
		Messenger<int, string, bool>.AddListener("Event3", c3);
		all();
		Messenger<int>.RemoveListener("Event1", c1);
		Messenger.RemoveListener("Event0", c0);
		Messenger<int, string>.RemoveListener("Event2", c2);
		Messenger<int, string, bool>.RemoveListener("Event3", c3);
		// After four removals only c1b is left, so this run adds just "1b:7". The next run, with
		// no listeners at all, adds nothing and raises nothing.
		all();
		Messenger<int>.RemoveListener("Event1", c1b);
		all();
		Assert.Equal(new[] { "0", "1:7", "1b:7", "2:1a", "3:2bTrue", "1b:7" }, heard);
		// With RequireListener the same broadcast throws, and its message names the event.
		Assert.Contains("Event1", Assert.ThrowsAny<Exception>(() => Messenger<int>.Broadcast("Event1", 1, MessengerMode.RequireListener)).Message);
		Assert.ThrowsAny<Exception>(() => Messenger<int>.RemoveListener("Event1", c1b));

		// One signature an event: other ones fail, the listener stays.
		Callback<bool> x = v => heard.Add("x");
		Messenger<bool>.AddListener("Eventx", x);
		// Eventx already carries a bool listener, so adding, removing or broadcasting with an int
		// or with no argument throws. The bool listener still fires afterwards.
		Assert.ThrowsAny<Exception>(() => Messenger<int>.AddListener("Eventx", c1));
		Assert.ThrowsAny<Exception>(() => Messenger<int>.RemoveListener("Eventx", c1));
		Assert.Contains("Eventx", Assert.ThrowsAny<Exception>(() => Messenger<int>.Broadcast("Eventx", 1)).Message);
		Assert.ThrowsAny<Exception>(() => Messenger.Broadcast("Eventx"));
		Messenger<bool>.Broadcast("Eventx", true);
		Assert.Equal("x", heard[heard.Count - 1]);
		Messenger<bool>.RemoveListener("Eventx", x);
	}

	[Fact]
	public void FallingTileDropsSidesOnFirstStepAndMiddleOnNextMove()
	{
		FallingTile tile = Falling(out GameObject middle, out GameObject sides);
		tile.LoadTile();
		// With two steps, the first SetIsFalling drops only the sides and leaves the middle at its
		// 0.2 rest height.
		tile.SetIsFalling();
		Run(1f);
		Assert.True(sides.transform.localPosition.y < -1f && middle.transform.localPosition.y == 0.2f);
		Run(4.2f);
		Assert.False(sides.activeSelf);
		Near(new Vector3(0, 0.2f, 0), sides.transform.localPosition);
		// One step in, MakeTileFall keeps the collider on. Only after the second SetIsFalling does
		// it drop the middle.
		tile.MakeTileFall();
		Assert.True(tile.collider.enabled);
		tile.SetIsFalling();
		tile.MakeTileFall();
		Assert.False(tile.collider.enabled);
		Run(1f);
		Assert.True(middle.transform.localPosition.y < -1f);
		// One clip plays per stage: CrackSmall for the first step, CrackLarge for the second and
		// Falling for the fall.
		Assert.Equal(Clips("CrackSmall", "CrackLarge", "Falling"), tile.audio.played);
		// Reset mid-fall puts both parts back and stops them.
		tile.Reset();
		Run(1f);
		Assert.True(sides.activeSelf && middle.activeSelf && tile.stepsBeforeFall == 2);
		Near(new Vector3(0, 0.2f, 0), middle.transform.localPosition);
	}

	[Fact]
	public void SetStepsClampsAndAOneStepTileFallsOnlyWhileThePlayerStays()
	{
		FallingTile tile = Falling(out GameObject middle, out GameObject sides);
		// SetSteps(0) is raised to 1. A one-step tile hides its sides and gives the middle
		// MaterialManager.fallingTile, and 5 is lowered to 2, which shows the sides again.
		tile.SetSteps(0);
		Assert.True(tile.stepsBeforeFall == 1 && !sides.activeSelf && middle.activeSelf);
		Assert.Same(MaterialManager.fallingTile, middle.renderer.material);
		tile.SetSteps(5);
		Assert.True(tile.stepsBeforeFall == 2 && sides.activeSelf);
		Material editor = new Material(Shader.Find("Diffuse"));
		// With the flag set, the given material goes on both parts; the null material in the next
		// call leaves it in place.
		tile.SetSteps(-3, true, editor);
		tile.SetSteps(1, true, null);
		Assert.True(tile.stepsBeforeFall == 1 && !sides.activeSelf);
		Assert.True(sides.renderer.material == editor && middle.renderer.material == editor);

		tile.SetIsFalling();
		// Stepping off after SetIsFalling cancels the fall, so MakeTileFall then keeps the
		// collider on and the middle at 0.2.
		tile.MovedOffTile();
		tile.MakeTileFall();
		Run(1f);
		Assert.True(tile.collider.enabled && middle.transform.localPosition.y == 0.2f);
		tile.SetIsFalling();
		tile.MakeTileFall();
		Assert.False(tile.collider.enabled);
		Assert.Equal(Clips("CrackLarge", "CrackLarge", "Falling"), tile.audio.played);
	}

	[Fact]
	public void OneWayTileTurnsItsArrowAndSpinsOverHalfASecond()
	{
		GameObject g = Levels.Obj("OneWayTile");
		Transform arrow = Levels.Obj("Circle Arrow", g).transform;
		OneWayTile tile = g.AddComponent<OneWayTile>();
		foreach (int code in new[] { 3, 0, 2, 1, 9 })
		{
			tile.SetDirection(code);
			// Codes 0 to 3 are kept as given; 9 is read as 1.
			Assert.Equal(code == 9 ? 1 : code, tile.GetDirectionInt());
		}
		// From Up: 0 turns Up, Left, Down, Right; anything else back.
		Assert.Equal(new[] { Dir.Left, Dir.Down, Dir.Right, Dir.Down }, Array.ConvertAll(new[] { 0, 0, 0, 5 }, d => { tile.Rotate(d); return tile.GetDirection(); }));
		// The previous direction is the one before the last turn, Right. Its int form is -1 until
		// the tile is a spin tile; after that, spin direction 0 gives 0 and 1 gives 2.
		Assert.Equal(Dir.Right, tile.GetPreviousDirection());
		Assert.Equal(-1, tile.GetPreviousDirectionInt());
		tile.isSpinTile = true;
		Assert.Equal(0, tile.GetPreviousDirectionInt());
		tile.SetSpinDirection(1);
		Assert.Equal(2, tile.GetPreviousDirectionInt());
		Near(new Vector3(-0.2f, 0, 0.6f), arrow.localPosition);
		Near(Quaternion.Euler(270, 0, 0), arrow.localRotation);
		tile.SetSpinDirection(0);
		Near(new Vector3(0, 0, 1), arrow.localPosition);

		// The direction changes at once, Down to Right, while the object turns over about half a
		// second: -45 degrees about z at 0.25 s, then -90 and stopped by 0.55 s.
		tile.RotateSpinArrow();
		Assert.True(tile.isSpinning && tile.GetDirection() == Dir.Right);
		Run(0.25f);
		Assert.True(tile.isSpinning);
		Near(Quaternion.Euler(0, 0, -45), g.transform.localRotation);
		Run(0.3f);
		Assert.False(tile.isSpinning);
		Near(Quaternion.Euler(0, 0, -90), g.transform.localRotation);
		tile.SetSpinDirection(1);
		tile.RotateSpinArrow();
		Run(0.55f);
		Assert.True(tile.GetDirection() == Dir.Down && !tile.isSpinning);
		Near(Quaternion.identity, g.transform.localRotation);
	}

	[Fact]
	public void TileGateOpensOnTheKeyAndResetsItsPose()
	{
		GameObject g = Levels.Box(Levels.Obj("TileGate"), 2, 1, 2);
		Transform gate = Levels.Obj("Gate", g).Add<MeshRenderer>().transform, keyhole = Levels.Obj("Keyhole", g).transform, top = Levels.Obj("Top", keyhole.gameObject).transform;
		ParticleSystem particles = Levels.Obj("Particle", g).AddComponent<ParticleSystem>();
		TileGate tile = g.AddComponent<TileGate>();
		// One step lets the gate set itself up, with the collider off and the gate renderer on the
		// end-gate material.
		Host.Step();
		Assert.False(g.collider.enabled);
		Assert.Same(MaterialManager.endGateMaterial, gate.renderer.material);
		Messenger<bool>.Broadcast("KeyPickUp", false);
		Assert.False(g.collider.enabled);
		Messenger<bool>.Broadcast("KeyPickUp", true);
		Assert.True(g.collider.enabled);

		// By 0.45 s the gate has shrunk to (1,1,0.25) and no particles play. By 1.05 s the top has
		// turned -45 degrees about y, the keyhole is at 0.01 and the particles play.
		Messenger<bool>.Broadcast("KeyRotatingLock", true);
		Run(0.45f);
		Near(new Vector3(1, 1, 0.25f), gate.localScale);
		Assert.False(particles.isPlaying);
		Run(0.6f);
		Near(Quaternion.Euler(0, -45, 0), top.localRotation);
		Near(new Vector3(0.01f, 0.01f, 0.01f), keyhole.localScale);
		Assert.True(particles.isPlaying);
		tile.ResetValues();
		Assert.False(g.collider.enabled);
		Near(new Vector3(2, 2, 1), gate.localScale);
		Near(new Vector3(7, 6, 3), keyhole.localScale);
		Near(Quaternion.identity, top.localRotation);

		// From Left: 1 turns clockwise, anything else the other way.
		Assert.Equal(new[] { Face.Up, Face.Right, Face.Up, Face.Left, Face.Down }, Array.ConvertAll(new[] { 1, 1, 0, 4, 0 }, tile.Rotate));
		foreach (int code in new[] { 3, 0, 2, 1, 7 })
		{
			tile.SetDirection(code);
			Assert.Equal(code == 7 ? 1 : code, tile.GetDirectionInt());
		}

		// A hidden gate hears no key; shown again it does.
		g.SetActive(false);
		Messenger<bool>.Broadcast("KeyPickUp", true);
		Assert.False(g.collider.enabled);
		g.SetActive(true);
		Messenger<bool>.Broadcast("KeyPickUp", true);
		Assert.True(g.collider.enabled);
	}

	[Fact]
	public void LevelTilesAreNumberedCollectedAndOccupiedAfterTheirDelay()
	{
		StartGame();
		TapLevel(1);
		TileManager tiles = GameObject.Find("TileManager").GetComponent<TileManager>();
		GameObject[] normal = GameObject.FindGameObjectsWithTag("NormalTile");
		GameObject goal = GameObject.FindGameObjectWithTag("GoalTile");
		// Level 1 has four normal tiles, numbered 1 to 4 in the order FindGameObjectsWithTag
		// returns them, and the goal tile is number 5.
		Assert.Equal(4, tiles.GetNormalTiles().Length);
		for (int i = 0; i < normal.Length; i++)
			Assert.Same(normal[i], tiles.GetGameObjectByTileNumber(i + 1));
		Assert.Same(goal, tiles.GetGameObjectByTileNumber(5));
		Assert.Same(goal, Assert.Single(tiles.GetGoalTiles()).gameObject);
		// The start tile is numbered but not collected.
		Assert.Equal(0, GameObject.FindGameObjectWithTag("StartTile").GetComponent<TileNumber>().GetNumber());
		// Number 0 belongs to the start tile, which is not collected, and 6 is past the last tile,
		// so both give null.
		Assert.Null(tiles.GetGameObjectByTileNumber(0));
		Assert.Null(tiles.GetGameObjectByTileNumber(6));

		TileNumber number = goal.GetComponent<TileNumber>();
		// Each call schedules its own change: true at 0.5 s and false at 0.8 s. The flag therefore
		// reads false at 0.4, true at 0.6 and false at 0.9.
		number.SetOccupied(true, 0.5f);
		number.SetOccupied(false, 0.8f);
		Run(0.4f);
		Assert.False(number.GetOccupied());
		Run(0.2f);
		Assert.True(number.GetOccupied());
		Run(0.3f);
		Assert.False(number.GetOccupied());
	}

	[Fact]
	public void TileManagerSearchesColourThenNormalThenGoalTilesAndHolesStartEmpty()
	{
		Func<string, int, GameObject> tile = (tag, n) =>
		{
			GameObject g = Levels.Tile(tag, null, 0, 0);
			g.GetComponent<TileNumber>().SetTileNumber(n);
			return g;
		};
		GameObject normal = tile("NormalTile", 1), teleport = tile("Teleport", 2), colour = tile("1ColorTile", 1).Add<TileBase>(), goal = tile("GoalTile", 3).Add<GoalTile>();
		tile("NormalTile", 4).SetActive(false);
		TileManager tiles = Levels.Obj("TileManager").AddComponent<TileManager>();
		// Colour tiles are searched first, so colour tile 1 wins over normal tile 1. Teleports
		// count as normal tiles, and the inactive tile 4 is not collected.
		tiles.LoadTileObjects();
		Assert.Same(colour, tiles.GetGameObjectByTileNumber(1));
		Assert.Equal<Collider>(new[] { normal.collider, teleport.collider }, tiles.GetNormalTiles());
		Assert.Same(teleport, tiles.GetGameObjectByTileNumber(2));
		Assert.Same(goal, Assert.Single(tiles.GetGoalTiles()).gameObject);
		Assert.Null(tiles.GetGameObjectByTileNumber(4));

		HoleTile hole = Levels.Obj("Hole").AddComponent<HoleTile>();
		hole.SetStatus(true);
		// A status set before the first step is cleared by that step; one set afterwards holds.
		Host.Step();
		Assert.False(hole.GetStatus());
		hole.SetStatus(true);
		Assert.True(hole.GetStatus());
	}

	[Fact]
	public void BufferMovementHandsOutMarkersInOrderAndTakesThemAllBack()
	{
		GameObject buffer = Levels.Obj("BufferMovement"), path = Levels.Obj("Path");
		Transform[] holders = Array.ConvertAll(new[] { "MovementStraights", "MovementTurns", "MovementBacks", "MovementArrows" }, n => Levels.Obj(n, buffer).transform);
		for (int h = 0; h < 4; h++)
			for (int i = 0; i < (h == 3 ? 2 : 50); i++)
				Levels.Obj("Piece", holders[h].gameObject);
		// kinds and slots name the expected piece for each request by holder and child index, read
		// before any piece moves. The last two both name arrow slot 1, so a third arrow request,
		// with only two arrows, returns the second one again.
		int[] kinds = { 0, 0, 1, 2, 3, 3, 3 }, slots = { 0, 1, 0, 0, 0, 1, 1 };
		GameObject[] pieces = Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5, 6 }, i => holders[kinds[i]].GetChild(slots[i]).gameObject);
		BufferMovement pool = buffer.AddComponent<BufferMovement>();
		Host.Step();
		Assert.False(pieces[0].activeSelf);
		for (int i = 0; i < kinds.Length; i++)
		{
			GameObject piece = pool.GetObjectByType((Kind)kinds[i]);
			Assert.Same(pieces[i], piece);
			// A handed-out piece is active, untagged and renamed "Movement" plus its kind, and the
			// caller moves it under the path.
			Assert.True(piece.activeSelf && piece.tag == "Untagged" && piece.name == "Movement" + (Kind)kinds[i]);
			piece.transform.parent = path.transform;
		}
		// ResetObjects takes back every piece, even those under another parent. It restores each
		// one's holder, inactive state, "BufferObject" tag and "BMovement" name, so the path ends
		// empty and handing out starts again from the first piece.
		pool.ResetObjects();
		Assert.Equal(0, path.transform.childCount);
		for (int i = 0; i < kinds.Length; i++)
		{
			Assert.Same(holders[kinds[i]], pieces[i].transform.parent);
			Assert.True(!pieces[i].activeSelf && pieces[i].tag == "BufferObject" && pieces[i].name == "BMovement" + (Kind)kinds[i]);
		}
		Assert.Same(pieces[0], pool.GetObjectByType(Kind.Straight));
		Assert.Same(pieces[4], pool.GetObjectByType(Kind.Arrow));
	}

	[Fact]
	public void CameraZoomsOutFollowsThePlayerAndZoomsBackIn()
	{
		StartGame();
		TapLevel(1);
		GameObject main = GameObject.Find("Main Camera");
		Transform player = GameObject.Find("Player").transform, pivot = main.GetComponent<CameraFollow>().GetRotationObject().transform;
		Vector3 offset = new Vector3(8, 8, -5), overview = new Vector3(4, 8.6f, 1);
		// The size grows from about 6 to 8 over roughly half a second, passing about 7 at 0.25 s.
		// It then holds at 8, with the camera at the overview position and the pivot not following
		// the player.
		Assert.Equal(6 + 4 / 60f, main.camera.orthographicSize, 0.001f);
		Run(0.25f);
		Assert.Equal(7f, main.camera.orthographicSize, 0.1f);
		Run(0.35f);
		Assert.Equal(8f, main.camera.orthographicSize);
		Near(overview, main.transform.position);
		Vector3 centre = pivot.position;
		player.GetComponent<Player>().Move(3, false);
		Run(0.1f);
		Near(centre, pivot.position);

		// Nothing in src zooms back in: a message does.
		main.SendMessage("Zoom");
		Run(0.25f);
		Assert.Equal(7f, main.camera.orthographicSize, 0.1f);
		// Partway through, the camera is already more than 30% closer to its follow position than
		// the overview was.
		Assert.True((main.transform.position - player.position - offset).magnitude < (overview - player.position - offset).magnitude * 0.7f);
		Run(0.3f);
		Assert.Equal(8f, main.camera.orthographicSize);
		Near(player.position, pivot.position);
		// Afterwards the pivot sits on the player and the camera at the player plus (8, 8, -5).
		// One step into the next move, it still keeps that offset.
		Near(player.position + offset, main.transform.position);
		player.GetComponent<Player>().Move(2, false);
		Host.Step();
		Near(player.position + offset, main.transform.position);
		Assert.Same(pivot, GameObject.Find("Directional Light").transform.parent);
	}
}
