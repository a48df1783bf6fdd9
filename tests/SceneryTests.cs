/*
 * Checks the scenery and helper scripts one at a time, each on just the few objects it needs.
 * Every test builds them with the Levels helpers, steps or runs frames, and compares positions,
 * colours, mesh data, GUI labels or logged text. The terrain tests share one setup: Terrain makes
 * a 129-sample TerrainData and a HeightMapCreator with its TerrainToMesh exporter, Lanes draws
 * three Bézier lanes into the height-map texture, and Mesh reads back the exported vertices. Log
 * swaps the console writer so logging can be asserted, and Caption builds a menu caption for
 * MenuLevelCheck.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The terrain, the ground, the scenery scripts and the small parts, on the few
/// objects each needs, frames running.
/// </summary>
public class SceneryTests : GameTest
{
	/// <summary>
	/// Absolute tolerance on both sides: Near(6, x) passes for any x from 5.99 to 6.01.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.01f) { Assert.InRange(actual, expected - tolerance, expected + tolerance); }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual); }

	static Camera MainCamera(float x, float y, float z)
	{
		// The MainCamera tag is what makes this camera Camera.main.
		return Levels.Tagged(Levels.Obj("Main Camera", null, x, y, z), "MainCamera").AddComponent<Camera>();
	}

	static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// The finally restores the real console even when the action throws, so one failing check
		// cannot swallow the output of later tests.
		try { action(); } finally { Console.SetOut(console); }
		return log.ToString();
	}

	// The terrain (129 samples a side, as the map's halved mirror needs) and the creator with its exporter.
	static HeightMapCreator Terrain(out TerrainData data)
	{
		data = new TerrainData { heightmapResolution = 129 };
		Levels.Obj("Terrain").AddComponent<Terrain>().terrainData = data;
		// Add returns the GameObject, so the exporter is on the object before the HeightMapCreator
		// is added.
		return Levels.Obj("Creator").Add<TerrainToMesh>().AddComponent<HeightMapCreator>();
	}

	// Three lanes in texture pixels: an arch through (128,130) under its control point (128,240), a
	// straight one along y 200 and a short one on the right.
	static Texture2D Lanes(HeightMapCreator creator)
	{
		// Each three points are the start, control and end of a quadratic curve, weighted 1/4,
		// 1/2, 1/4 at its middle. So the arch passes (0.25·20 + 0.5·128 + 0.25·236, 0.25·20 +
		// 0.5·240 + 0.25·20) = (128, 130), the straight lane (60, 200) and the short one (220,
		// 100).
		return creator.GetHeightMapTexture(new Vector2(20, 20), new Vector2(128, 240), new Vector2(236, 20),
			new Vector2(20, 200), new Vector2(60, 200), new Vector2(100, 200), new Vector2(200, 60), new Vector2(220, 100), new Vector2(240, 140));
	}

	static Vector3[] Mesh(HeightMapCreator creator) { return creator.GetComponent<MeshFilter>().mesh.vertices; }

	[Fact]
	public void LanesAreDrawnCarvedRoughenedSmoothedAndExported()
	{
		HeightMapCreator creator = Terrain(out TerrainData data);
		Texture2D map = Lanes(creator);
		// Each lane is its Bézier curve: the arch passes (128,130), not its control point.
		foreach (Vector2 p in new[] { new Vector2(128, 130), new Vector2(60, 200), new Vector2(220, 100) })
			Assert.Equal(0f, map.GetPixel((int)p.x, (int)p.y).a);
		// Off every lane, at the arch's control point, the texture keeps alpha 0.6.
		Assert.Equal(0.6f, map.GetPixel(128, 240).a);

		// Mirrored and halved into the heights: lanes carved below the 0.036 ground, which is rough
		// but smooth from sample to sample.
		float[,] h = data.GetHeights(0, 0, 129, 129);
		foreach (float lane in new[] { h[63, 64], h[28, 98], h[78, 18] })
			Assert.True(lane < 0.03f, "lane at " + lane);
		// The first 11 rows, flattened row by row: index i is row i / 129, column i % 129.
		float[] ground = Enumerable.Range(0, 11 * 129).Select(i => h[i / 129, i % 129]).ToArray();
		Near(0.0375f, ground.Average(), 0.002f);
		Assert.True(ground.Max() - ground.Min() > 0.005f);
		// Largest step between neighbouring samples along row 5.
		Assert.True(Enumerable.Range(1, 128).Max(x => Math.Abs(h[5, x] - h[5, x - 1])) < 0.01f);

		Vector3[] mesh = Mesh(creator);
		// One vertex per height sample, laid out row by row.
		Assert.Equal(129 * 129, mesh.Length);
		// Row 63, column 64 is vertex 63 · 129 + 64. Its x is 64 · 1000 / 128 = 500, its z is 63 ·
		// 1000 / 128 ≈ 492.19, and its y is the height scaled by 600.
		Near(new Vector3(64 * 1000 / 128f, h[63, 64] * 600, 63 * 1000 / 128f), mesh[63 * 129 + 64]);
		// The terrain object itself sits at y −2.5 after export.
		Near(-2.5f, GameObject.Find("Terrain").transform.position.y);

		// Again from the same points, exported lowered by the offset given.
		creator.CreateHeightMapTexture(4);
		// Redrawing leaves the lane at the arch's midpoint carved.
		Assert.Equal(0f, map.GetPixel(128, 130).a);
		// The offset 4 is taken off the exported vertex height.
		Near(data.GetHeights(0, 0, 129, 129)[63, 64] * 600 - 4, Mesh(creator)[63 * 129 + 64].y);
		Near(-2.5f, GameObject.Find("Terrain").transform.position.y);
	}

	[Fact]
	public void WithoutRiverTheTerrainIsFlat()
	{
		HeightMapCreator creator = Terrain(out TerrainData data);
		Lanes(creator);
		// With no river all heights are zero, so each vertex sits at 0 · 600 − 2 = −2.
		creator.CreateHeightMapWithoutRiver(2);
		Assert.All(data.GetHeights(0, 0, 129, 129).Cast<float>(), v => Assert.Equal(0f, v));
		Assert.All(Mesh(creator), v => Assert.Equal(-2f, v.y));
		Near(-2.5f, GameObject.Find("Terrain").transform.position.y);
	}

	[Fact]
	public void BillboardsAreScatteredOnTheGroundCombinedAndHidden()
	{
		// A 20 × 1 × 20 box named NewTerrain is the ground the scattering rays hit, which keeps
		// every billboard within ±10 in x and z.
		Levels.Box(Levels.Obj("NewTerrain"), 20, 1, 20);
		GameObject ground = Levels.Obj("Ground").Add<GroundManager>();
		// One frame lets GroundManager scatter and combine.
		Host.Step();

		Transform[] children = Enumerable.Range(0, ground.transform.childCount).Select(i => ground.transform.GetChild(i)).ToArray();
		Transform[] billboards = children.Where(c => c.name == "GroundBillboard").ToArray();
		Transform combined = Assert.Single(children, c => c.name == "Combined mesh");
		// Rays that miss the ground add none: about 400/1120 of the 500 hit.
		Assert.InRange(billboards.Length, 100, 300);
		Assert.All(billboards, b =>
		{
			// The single billboards stay inactive; the combined mesh draws them instead.
			Assert.False(b.gameObject.activeSelf);
			Near(0.9f, b.position.y);
			Assert.InRange(b.position.x, -10, 10);
			Assert.InRange(b.position.z, -10, 10);
		});
		Material[] mats = Enumerable.Range(0, 4).Select(i => (Material)Resources.Load("Billboards/Billboard" + i)).ToArray();
		// The distinct materials, ordered as Billboard0 to Billboard3, must equal all four, so
		// each material is used at least once.
		Assert.Equal(mats, billboards.Select(b => b.renderer.material).Distinct().OrderBy(m => Array.IndexOf(mats, m)));
		Assert.True(combined.gameObject.activeInHierarchy);
		Assert.NotNull(combined.GetComponent<GroundBillboard>());
		// Four vertices per billboard quad.
		Assert.Equal(4 * billboards.Length, combined.GetComponent<MeshFilter>().mesh.vertices.Length);
	}

	[Fact]
	public void SpinnersTurnAndBillboardsFaceTheCamera()
	{
		Camera cam = MainCamera(0, 5, -10);
		GameObject auto = Levels.Obj("Auto").Add<tk2dSprite>().Add<AutoRotate>();
		GameObject spin = Levels.Obj("Spin").Add<RotationScript>();
		SwarmCenter swarm = Levels.Obj("Swarm").AddComponent<SwarmCenter>();
		swarm.speed = 30;
		GameObject tree = Levels.Obj("Tree", null, 4, 0, 6).Add<TreeLookAt>();
		GameObject front = Levels.Obj("Front", null, 3, 0, 10).Add<MeshRenderer>().Add<BillboardLaub>();
		GameObject behind = Levels.Obj("Behind", null, 0, 0, -20).Add<MeshRenderer>().Add<BillboardLaub>();
		front.renderer.enabled = false;
		Host.Step();
		// The yaw is read after the first frame, so the check below covers just the second that
		// follows, at speed 30 degrees a second.
		float yaw = swarm.transform.rotation.eulerAngles.y;
		Run(1);

		// Elapsed time: the first frame plus a second of frames, at 1/60 s each.
		float t = 61 / 60f;
		// AutoRotate turns −100° a second about z, so at t ≈ 1.0167 the angle reads 360 − 101.67 =
		// 258.33. Its scale swings as 2 + 0.25 sin 2t, while RotationScript turns +90° a second.
		Near(360 - 100 * t, auto.transform.rotation.eulerAngles.z, 0.05f);
		Near(2 + Mathf.Sin(2 * t) * 0.25f, auto.GetComponent<tk2dSprite>().scale.x);
		Near(90 * t, spin.transform.rotation.eulerAngles.z, 0.05f);
		Near(30, (swarm.transform.rotation.eulerAngles.y - yaw + 360) % 360, 0.05f);
		Near((cam.transform.position - tree.transform.position).normalized, tree.transform.forward);
		// In front of the camera: turned to it round the vertical only and drawn; behind it: hidden.
		Near(new Vector3(-3, 0, -20).normalized, front.transform.forward);
		Assert.True(front.renderer.enabled);
		Assert.False(behind.renderer.enabled);
	}

	[Fact]
	public void CloudsDriftArrowBlinksParticlesStop()
	{
		tk2dSprite cloud = Levels.Obj("Cloud").Add<tk2dSprite>().AddComponent<CloudScript>().GetComponent<tk2dSprite>();
		GameObject arrow = Levels.Obj("LevelArrow").Add<tk2dSprite>().Add<MeshRenderer>().Add<LevelArrow>();
		// Starts hidden, so the check after StartBlinking shows that call turns it on.
		arrow.renderer.enabled = false;
		GameObject p01 = Levels.Obj("Dust P01").Add<ParticleEmitter>().Add<ParticleTest>();
		GameObject p02 = Levels.Obj("Dust P02").Add<ParticleEmitter>().Add<ParticleTest>();
		Host.Step();
		// Fades in by the frame time: after one 1/60 s frame, alpha is 1/60.
		Near(1 / 60f, cloud.color.a, 0.001f);
		Assert.Equal("Cloud1", cloud.spriteName);
		Vector3 start = cloud.transform.position;
		Assert.InRange(start.x, -85, 725);
		Assert.Equal(Vector3.zero, arrow.transform.localPosition);
		Assert.True(p01.particleEmitter.emit);

		// The arrow blinks once LevelStarter starts it.
		arrow.GetComponent<LevelArrow>().StartBlinking();
		Assert.True(arrow.renderer.enabled);
		Run(1);
		Assert.Equal(1f, cloud.color.a);
		float dx = cloud.transform.position.x - start.x;
		// It drifts 1 to 3 units in a second, in either direction.
		Assert.InRange(Math.Abs(dx), 1, 3);
		// After a second the arrow bobs to (2, 40 + sin 2, −1) and its alpha to 0.6 + 0.4 · sin 2.
		Near(new Vector3(2, 40 + Mathf.Sin(2), -1), arrow.transform.localPosition);
		Near(0.6f + Mathf.Sin(2) * 0.4f, arrow.GetComponent<tk2dSprite>().color.a);

		// Past its bound the cloud comes back transparent somewhere in the band.
		cloud.transform.position = new Vector3(dx > 0 ? 730 : -90, 0, 11);
		Host.Step();
		Assert.Equal(0f, cloud.color.a);
		Assert.InRange(cloud.transform.position.x, -85, 725);

		// Only a "P01" emitter stops after a second and goes after 9.9.
		Run(0.5f);
		Assert.False(p01.particleEmitter.emit);
		Assert.True(p02.particleEmitter.emit);
		Run(9);
		Assert.False(p01.activeSelf);
		Assert.True(p02.activeSelf);
	}

	[Fact]
	public void FpsLabelTogglesWithF1AndRealTimerAveragesUnscaled()
	{
		// Halving the time scale makes scaled and real time differ, so the counts below come out
		// right only when taken in unscaled time.
		Time.timeScale = 0.5f;
		GameObject g = Levels.Obj("Fps").Add<FpsCounter>().Add<RealTimer>();
		Host.Step(1, 0.125f);
		// Before a full second has passed, the label shows zero.
		Assert.Equal(new[] { "FPS : 0.00" }, GUI.labels);
		// Eight frames a second of real time: the counter's first second holds ten frames, the timer's
		// second half-second window five in 0.625 s.
		Host.Step(10, 0.125f);
		Assert.Equal(new[] { "FPS : 10.00" }, GUI.labels);
		Assert.Equal(8f, g.GetComponent<RealTimer>().GetFPS());
		// F1 hides the label, and a second press shows it again.
		Host.PressKey(KeyCode.F1);
		Host.Step(1, 0.125f);
		Assert.Empty(GUI.labels);
		Host.PressKey(KeyCode.F1);
		Host.Step(1, 0.125f);
		Assert.Single(GUI.labels);
	}

	[Fact]
	public void ViewportFitsBetweenItsPointsAndTiledSprite()
	{
		// A 1000 × 500 screen with orthographic size 250 gives one world unit per pixel. With the
		// camera at the origin, world (x, y) lands at screen (x + 500, y + 250).
		Host.SetScreen(1000, 500);
		MainCamera(0, 0, -10).orthographicSize = 250;
		UIViewport view = Levels.Obj("Viewport").AddComponent<UIViewport>();
		view.topLeft = Levels.Obj("TopLeft", null, -400, 150).transform;
		view.bottomRight = Levels.Obj("BottomRight", null, 100, -150).transform;
		view.fullSize = 10;
		Host.Step();
		Camera cam = view.GetComponent<Camera>();
		// TopLeft (−400, 150) maps to viewport (0.1, 0.8) and BottomRight (100, −150) to (0.6,
		// 0.2), giving x 0.1, y 0.2, width 0.5, height 0.6. Rects are compared as text, so tiny
		// float differences in the computed values do not fail the check.
		Assert.Equal(new Rect(0.1f, 0.2f, 0.5f, 0.6f).ToString(), cam.rect.ToString());
		// Size is fullSize times the height fraction: 10 · 0.6 = 6.
		Near(6, cam.orthographicSize);
		view.bottomRight.position = new Vector3(300, 0, 0);
		Host.Step();
		// (300, 0) maps to (0.8, 0.5), giving width 0.7, height 0.3 and size 10 · 0.3 = 3.
		Assert.Equal(new Rect(0.1f, 0.5f, 0.7f, 0.3f).ToString(), cam.rect.ToString());
		Near(3, cam.orthographicSize);

		Assert.Equal(UISprite.Type.Tiled, Levels.Obj("Tiled").AddComponent<UITiledSprite>().type);
	}

	[Fact]
	public void AdvertisementCallsReachTheAdsEngine()
	{
		Advertisement.Initialize("game-1");
		Assert.True(Advertisement.isInitialized);
		// Initialize passes the game id on to the engine, where the test reads it back.
		Assert.Equal("game-1", Engine.Instance.appId);
		Advertisement.Show("video");
		Advertisement.Show();
		// Show with a zone and Show without one are recorded in order, the second as null.
		Assert.Equal(new[] { "video", null }, Engine.Instance.showRequests.TakeLast(2));
		Advertisement.allowPrecache = true;
		Assert.True(Engine.Instance.allowPrecache);
		// Neither the editor, iOS nor Android here.
		Assert.False(Advertisement.isSupported);
	}

	[Fact]
	public void LoadGameReloadsWorldKeepingTheManagers()
	{
		StartGame();
		GameObject managers = GameObject.Find("LevelManager"), map = GameObject.Find("WorldCam");
		Levels.Obj("Loader").AddComponent<LoadWorld>().LoadGame();
		// LoadGame reloads World; one step lets the load finish.
		Host.Step();
		Assert.Equal("World", Application.loadedLevelName);
		// Uses == rather than Assert.Null because a destroyed Unity object compares equal to null
		// through UnityEngine.Object's operator, while the C# reference stays set.
		Assert.True(map == null);
		Assert.NotNull(GameObject.Find("WorldCam"));
		Assert.Null(GameObject.Find("Loader"));
		// The same LevelManager object, so the managers survive the reload.
		Assert.Same(managers, GameObject.Find("LevelManager"));
	}

	[Fact]
	public void LaunchedManagersHelpers()
	{
		string launch = Log(StartGame);
		// DebugGameStateClass logs each state change while enabled.
		Assert.Contains("Warning: Setting State: WorldMap", launch);
		GameObject server = GameObject.Find("ServerConnector");
		server.GetComponent<DebugGameStateClass>().enabled = false;
		// With the component disabled, the broadcast logs nothing.
		Assert.DoesNotContain("probe", Log(() => Messenger<string>.Broadcast("ChangingStateDebug", "probe")));

		OfflineAssetBundles bundles = GameObject.Find("CharacterManager").GetComponent<OfflineAssetBundles>();
		Assert.Same(bundles.cow, bundles.GetCharacter(1));
		// Only 1 selects the cow; 0, 2 and −1 all give the lily.
		Assert.All(new[] { 0, 2, -1 }, n => Assert.Same(bundles.lily, bundles.GetCharacter(n)));

		LifeManager life = GameObject.Find("LifeManager").GetComponent<LifeManager>();
		tk2dTextMesh timer = GameObject.Find("2DCam").transform.Find("TopLeftAnchor").Find("Graphics").Find("LivesSprite").Find("LifeTimer").GetComponent<tk2dTextMesh>();
		// Seconds become zero-padded mm:ss: 125 → 02:05, 600 → 10:00, 59 → 00:59.
		foreach ((int seconds, string text) in new[] { (125, "02:05"), (600, "10:00"), (59, "00:59") })
		{
			life.SetTimer(seconds);
			Assert.Equal(text, timer.text);
		}

		OfflineManager prefs = server.GetComponent<OfflineManager>();
		// SavePref parses the string for the given type before storing it, so a non-number given
		// as Integer throws FormatException.
		prefs.SavePref(OfflineManager.SaveType.Integer, "Probe", "42");
		prefs.SavePref(OfflineManager.SaveType.Float, "ProbeF", "2.5");
		prefs.SavePref(OfflineManager.SaveType.String, "ProbeS", "hi");
		Assert.Equal(42, PlayerPrefs.GetInt("Probe"));
		Assert.Equal(2.5f, PlayerPrefs.GetFloat("ProbeF"));
		Assert.Equal("hi", PlayerPrefs.GetString("ProbeS"));
		Assert.Throws<FormatException>(() => prefs.SavePref(OfflineManager.SaveType.Integer, "Probe", "many"));
		// A missing key is logged rather than thrown.
		Assert.Contains("Did not have String: 'Nope'", Log(() => prefs.LoadPref(OfflineManager.SaveType.String, "Nope")));

		// Menu captions carry the current level, on a new line or not, "Clear!" on the win menu.
		MenuLevelCheck[] menus = new[] { Caption(true, false), Caption(false, true), Caption(false, false) };
		Host.Step();
		// One frame lets each caption fill in its text from the current level.
		Assert.Equal(new[] { "Up\nLevel 1 Clear!", "Up\nLevel 1", "Up Level 1" }, menus.Select(m => m.textMesh.text));
		// SetText replaces the caption but keeps the line break and the level part.
		menus[1].SetText("You got stuck!");
		Assert.Equal("You got stuck!\nLevel 1", menus[1].textMesh.text);
	}

	static MenuLevelCheck Caption(bool win, bool newLine)
	{
		// The MenuText child holds the tk2dTextMesh the check writes into, and "Up" is the
		// caption's fixed part.
		GameObject menu = Levels.Obj("Menu");
		Levels.Text("MenuText", menu, 0, 0, "");
		MenuLevelCheck check = menu.AddComponent<MenuLevelCheck>();
		check.MenuText = "Up";
		check.winMenu = win;
		check.newLine = newLine;
		return check;
	}
}
