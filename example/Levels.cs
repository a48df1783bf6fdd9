using UnityEngine;

/// <summary>
/// The host's scenes: the builders of the levels in build order ("Start", "World", "Level") and the
/// assets the scripts load from Resources. Art is left out: sprites, texts and materials are blank.
/// 2D cameras show one unit a pixel and stand apart in the world; on the screen no two buttons of
/// cameras shown together overlap.
/// </summary>
public static class Levels
{
	public static void Register()
	{
		Host.RegisterLevel("Start", StartScene);
		Host.RegisterLevel("World", WorldScene);
		Host.RegisterLevel("Level", LevelScene);
		foreach (string clip in new[] { "CrackLarge", "CrackSmall", "Falling" })
			Host.RegisterResource("Sound/Effects/FallingTile-" + clip, new AudioClip());
		for (int i = 0; i < 4; i++)
			Host.RegisterResource("Billboards/Billboard" + i, new Material(Shader.Find("Diffuse")));
		// A standing quad a unit wide, the mesh CombineChildren merges.
		GameObject billboard = Asset("GroundBillboard").Add<MeshRenderer>().Add<GroundBillboard>();
		billboard.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
		Prefab("GroundBillboard", billboard);
		// Saved shown, as the start screen's own tooltip is.
		Prefab("Tooltip/TooltipParent", Tooltip(null));
		// The characters OfflineAssetBundles hands out are assets too.
		Prefab("Characters/Lily", Tagged(Asset("Lily").Add<Player>(), "Player"));
		Prefab("Characters/Cow", Tagged(Asset("Cow").Add<Player>(), "Player"));
	}

	// Level 0: the managers, the title screen and the overlays kept for the whole game.
	public static void StartScene()
	{
		// First, so that at each level load the tooltips are cleared before the others add theirs.
		Tooltip(Obj("ToolTips").Add<ToolTip2D>().Add<DontDestroyOnLoad>());
		Obj("ServerConnector").Add<FacebookConnection>().Add<OfflineManager>().Add<ServerRequests>().Add<DebugGameStateClass>().Add<DontDestroyOnLoad>();
		Obj("LevelManager").Add<LevelManager>().Add<DontDestroyOnLoad>();
		Obj("LifeManager").Add<LifeManager>().Add<OfflineLifeManager>();
		OfflineAssetBundles characters = Obj("CharacterManager").Add<CharacterManager>().Add<DontDestroyOnLoad>().AddComponent<OfflineAssetBundles>();
		characters.lily = (GameObject)Resources.Load("Characters/Lily");
		characters.cow = (GameObject)Resources.Load("Characters/Cow");
		Obj("GoldManager").Add<GoldManager>().Add<DontDestroyOnLoad>();

		// The title screen stays until FadeInWorldMap has faded the map in and destroys it.
		GameObject title = Cam("StartCamera", 9000).Add<DontDestroyOnLoad>();
		GameObject lower = Obj("Anchor (LowerCenter)", title, 0, -384, 10);
		Button("FacebookButton", lower, -150, 100, 200, 60);
		Button("OfflineButton", lower, 150, 100, 200, 60);
		Text("GUI Text", lower, 0, 200, "Connecting to Facebook");
		Text("GUI Text2", lower, 0, 170, "Please wait");
		Text("Prompt", lower, 0, 40, "Loading").Add<BlinkScriptGuiText>();
		GameObject background = Sprite("StartBackground", Obj("Anchor (Center)", title, 0, 0, 10), 0, 0);
		for (int i = 0; i < 4; i++)
			Sprite("Whitey" + i, background, i % 2 == 0 ? -256 : 256, i < 2 ? 192 : -192);

		// Lives, coins and the loading overlay, drawn by 2DCam over every scene; the lives' texts
		// have colliders for their tooltips.
		GameObject hud = Cam("2DCam", 3000).Add<DontDestroyOnLoad>();
		GameObject lives = Sprite("LivesSprite", Obj("Graphics", Obj("TopLeftAnchor", hud, -512, 384, 10)), 80, -40);
		Box(Text("LifeCount", lives, -20, 0, "5"), 40, 40);
		Box(Text("LifeTimer", lives, 50, 0, "Max"), 80, 40);
		Button("BuyCoins", Sprite("Coins", Obj("TopRightAnchor", hud, 512, 384, 10), -60, -30), 0, 0, 80, 50);
		GameObject loading = Obj("LoadingScreen", hud, 0, 0, 5).Add<LoadingScreen>();
		Sprite("Background", loading, 0, 0).SetActive(false);
		Text("LoadingText", loading, 0, 0, "").SetActive(false);
		Text("LoadingList", hud, -300, -300, "").Add<LoadingText>();

		GameObject shop = Sprite("BuyGoldMenu", Obj("Graphics", Obj("Anchor", Cam("BuyGoldCamera", 6000).Add<DontDestroyOnLoad>(), 0, 0, 10)), 0, 0);
		Button("100Gold", shop, -150, 50, 200, 80);
		Button("250Gold", shop, 150, 50, 200, 80);
		Button("600Gold", shop, -150, -60, 200, 80);
		Button("1300Gold", shop, 150, -60, 200, 80);
		Button("Close", shop, 230, 160, 60, 60);
		Text("Text", shop, 0, 160, "");
		Obj("GoldMenu").Add<GoldMenu>();
	}

	// Level 1: the map of the level buttons, five a row.
	public static void WorldScene()
	{
		GameObject cam = Cam("WorldCam", 0).Add<FadeInWorldMap>().Add<TouchInput>();
		GameObject anchor = Obj("Anchor", cam, 0, 0, 10);
		GameObject map = Obj("Graphics", anchor);
		for (int n = 1; n <= LevelManager.MaxLevel; n++)
			LevelButton(map, n, -400 + 200 * ((n - 1) % 5), 270 - 170 * ((n - 1) / 5));
		Sprite("LevelArrow", map, 0, 0).Add<MeshRenderer>().Add<LevelArrow>().renderer.enabled = false;
		Button("InviteButton", anchor, -430, -345, 120, 50).Add<InviteButton>();
		Tagged(Box(Obj("ClickDenier", anchor, 0, -350), 300, 40), "ClickDenier");
	}

	// A level button: its name is its number; a tap hits the Background, tagged LevelSelect.
	public static GameObject LevelButton(GameObject map, int n, float x, float y)
	{
		GameObject button = Box(Obj(n.ToString(), map, x, y), 100, 100).Add<MeshRenderer>().Add<LevelStarter>();
		Tagged(Box(Sprite("Background", button, 0, 0), 100, 100), "LevelSelect");
		Text("LevelNum", button, 0, 0, "");
		Sprite("LevelCircle1", button, 67, 0);
		Sprite("LevelCircle2", button, 133, 0);
		for (int i = 0; i < 4; i++)
		{
			GameObject thumbnail = Box(Obj("Thumbnail-" + i, button, -45 + 30 * i, -65), 28, 28).Add<MeshRenderer>();
			thumbnail.renderer.enabled = false;
			Obj("Frame", thumbnail).Add<MeshRenderer>().renderer.enabled = false;
		}
		return button;
	}

	// Level 2, every level: a path of tiles from the start tile to the goal, the level camera and
	// the win, lose and options menus.
	public static void LevelScene()
	{
		GameObject menuCam = Cam("MenuCam", 12000);
		GameObject middle = Obj("MiddleCAnchor", menuCam, 0, 0, 10);
		MenuLevelCheck win = Sprite("WinMenu", middle, 0, 0).AddComponent<MenuLevelCheck>();
		win.winMenu = true;
		win.MenuText = "Well done!";
		Button("NextLevelBtn", win.gameObject, 0, 30, 150, 60);
		Button("WorldBtn", win.gameObject, 0, -35, 150, 60);
		Button("ShareBtn", win.gameObject, 0, -100, 150, 60);
		Text("MenuText", win.gameObject, 0, 100, "");
		MenuLevelCheck lose = Sprite("LoseMenu", middle, 0, 0).AddComponent<MenuLevelCheck>();
		lose.newLine = true;
		lose.MenuText = "Out of moves!";
		Button("RetryBtn", lose.gameObject, 0, -10, 150, 60);
		Button("WorldBtn", lose.gameObject, 0, -100, 150, 60);
		Text("MenuText", lose.gameObject, 0, 100, "");

		GameObject options = Button("Options", Obj("Anchor", menuCam, 0, 0, 10), 450, -320, 80, 80).Add<GraphicsButton>();
		GameObject panel = Sprite("OptionsBG", options, -200, 170);
		GameObject shadow = Obj("ShadowOption", Button("ShadowOptionButton", panel, 0, 100, 200, 50), -500, 0);
		Button("1 - None", shadow, 0, 60, 150, 50);
		Button("2 - Hard", shadow, 0, 0, 150, 50);
		Button("3 - Soft", shadow, 0, -60, 150, 50);
		Button("1 - Run", Obj("MovementOption", Button("MovementOptionButton", panel, 0, 30, 200, 50), -500, -80), 0, 0, 150, 50);

		GameObject tiles = Obj("Tiles");
		Tile("StartTile", tiles, 0, 0).Add<StartTile>();
		Tile("NormalTile", tiles, 0, 2);
		Tile("NormalTile", tiles, 0, 4);
		Tile("NormalTile", tiles, 2, 4);
		Tile("NormalTile", tiles, 4, 4);
		Tile("GoalTile", tiles, 4, 6).Add<GoalTile>();
		Tagged(Obj("Ghost", null, 0, 0.4f, 0).Add<Player>(), "Ghost");
		Obj("TileManager").Add<TileManager>();
		Obj("InputManager").Add<MovementManager>();
		Obj("CanWalk").Add<CanWalkManager>();
		Obj("Directional Light", null, 0, 10, 0).Add<Light>().transform.rotation = Quaternion.Euler(50, -30, 0);
		GameObject main = Tagged(Obj("Main Camera", null, 8, 8.4f, -5), "MainCamera").Add<Camera>().Add<CameraFollow>().Add<RotateCamera>();
		main.camera.orthographic = true;
		main.camera.orthographicSize = 8;
		main.transform.rotation = Quaternion.Euler(40, -58, 0);
		// After the menus, so their MenuLevelCheck starts before GoalManager hides them.
		Obj("GoalManager").Add<GoalManager>();
	}

	// A tile: its tag is its kind; 2 units wide, numbered by the StartTile.
	public static GameObject Tile(string tag, GameObject tiles, float x, float z)
	{
		return Tagged(Box(Obj(tag, tiles, x, 0, z), 2, 0.4f, 2), tag).Add<TileNumber>().Add<MeshRenderer>();
	}

	// The tooltip box: under the parent given, or an asset when there is none.
	public static GameObject Tooltip(GameObject parent)
	{
		GameObject tooltip = parent == null ? Asset("TooltipParent") : Obj("TooltipParent", parent);
		Obj("Tooltip_Base", tooltip).Add<tk2dSlicedSprite>();
		Text("Text", tooltip, 0, 0, "");
		return tooltip;
	}

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static GameObject Add<T>(this GameObject g) where T : Component
	{
		g.AddComponent<T>();
		return g;
	}

	public static GameObject Tagged(GameObject g, string tag)
	{
		g.tag = tag;
		return g;
	}

	public static GameObject Box(GameObject g, float width, float height, float depth = 10)
	{
		g.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
		return g;
	}

	public static GameObject Sprite(string name, GameObject parent, float x, float y)
	{
		return Obj(name, parent, x, y).Add<tk2dSprite>();
	}

	public static GameObject Button(string name, GameObject parent, float x, float y, float width, float height)
	{
		return Box(Sprite(name, parent, x, y), width, height);
	}

	public static GameObject Text(string name, GameObject parent, float x, float y, string text)
	{
		GameObject g = Obj(name, parent, x, y);
		g.AddComponent<tk2dTextMesh>().text = text;
		return g;
	}

	// A 2D camera 10 units before its objects, one unit a pixel of the 768-pixel screen height.
	public static GameObject Cam(string name, float x)
	{
		Camera cam = Obj(name, null, x, 0, -10).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 384;
		return cam.gameObject;
	}

	// An asset is built inactive, so none of its scripts wakes before it is registered.
	static GameObject Asset(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	static void Prefab(string path, GameObject asset)
	{
		Host.RegisterResource(path, asset);
		asset.SetActive(true);
	}
}
