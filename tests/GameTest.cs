using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the job tests: each test gets a fresh engine, its own PlayerPrefs file, the example's
/// levels and the game's static state as a launch finds it.
/// </summary>
public abstract class GameTest : IDisposable
{
	// GameState and the play mode are static, so they would carry over from one test to the next,
	// as would the Facebook account and the game server's players.
	static readonly Dictionary<FieldInfo, object> launch = new Dictionary<FieldInfo, object>();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid().ToString("N"));

	static GameTest()
	{
		foreach (Type type in new[] { typeof(GameState), typeof(FacebookConnection) })
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				launch[f] = f.GetValue(null);
	}

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
		Host.Reset();
		FB.ClearAccount();
		GameServer.Reset();
		foreach (KeyValuePair<FieldInfo, object> s in launch)
			s.Key.SetValue(null, s.Value is Array a ? a.Clone() : s.Value);
		Levels.Register();
	}

	/// <summary>
	/// Launches the game and runs until the World map is loaded and the title has faded into it.
	/// </summary>
	protected static void StartGame()
	{
		Host.LoadFirstLevel();
		for (int i = 0; i < 600 && (Application.loadedLevelName != "World" || GameObject.Find("StartCamera") != null); i++)
			Host.Step();
	}

	protected static void Tap(GameObject target, Camera cam)
	{
		EasyTouch.Tap(cam.WorldToScreenPoint(target.transform.position));
	}

	// A tap on level n's button on the map, or on a button of a level's menu, and the frame that answers it.
	protected static void TapLevel(int level)
	{
		Tap(GameObject.Find(level.ToString()).transform.FindChild("Background").gameObject, GameObject.Find("WorldCam").camera);
		Host.Step();
	}

	protected static void TapMenu(string menu, string button)
	{
		Tap(GameObject.Find(menu).transform.FindChild(button).gameObject, GameObject.Find("MenuCam").camera);
		Host.Step();
	}

	// A touch that EasyTouch reads in its own Update, inside a frame: added before a level loads, it
	// comes before the level's scripts update.
	protected class FrameTouch : MonoBehaviour
	{
		internal GameObject target;

		void Update()
		{
			if (target != null)
				Tap(target, GameObject.Find("MenuCam").camera);
			target = null;
		}
	}

	protected static void Run(float seconds)
	{
		Host.Run(seconds);
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefs);
	}
}
