using System;
using UnityEngine;

// The host's part, as Unity plays it: load the first level, run frames, tap like a player.
Host.Reset();
Levels.Register();
Host.LoadFirstLevel();
Host.Run(3f);
Show("Map");

// Tap the current level's button on the map.
LevelManager levels = GameObject.Find("LevelManager").GetComponent<LevelManager>();
GameObject button = GameObject.Find(Math.Min(levels.GetCurrentMaxLevel(), LevelManager.MaxLevel).ToString());
Tap(button.transform.FindChild("Background").gameObject, "WorldCam");
Host.Run(3f);
Show("Level " + levels.GetCurrentLevel());
GameObject player = GameObject.Find("Player");
if (player != null)
	Console.WriteLine("== Player at {0}, camera at {1}", player.transform.position, Camera.main.transform.position);

// Win it, then take the win menu's World button back to the map.
GameObject.Find("GoalManager").GetComponent<GoalManager>().CheckVictory();
Host.Run(3f);
Show("Won");
Tap(GameObject.Find("WinMenu").transform.FindChild("WorldBtn").gameObject, "MenuCam");
Host.Run(2f);
Show("Map");

// Lose the current level and retry it from the lose menu, then win it and take Next level.
button = GameObject.Find(Math.Min(levels.GetCurrentMaxLevel(), LevelManager.MaxLevel).ToString());
Tap(button.transform.FindChild("Background").gameObject, "WorldCam");
Host.Run(1f);
GameObject.Find("GoalManager").GetComponent<GoalManager>().GameOver(false);
Host.Run(2f);
Show("Lost");
Tap(GameObject.Find("LoseMenu").transform.FindChild("RetryBtn").gameObject, "MenuCam");
Host.Run(1f);
Show("Retried level " + levels.GetCurrentLevel());
GameObject.Find("GoalManager").GetComponent<GoalManager>().CheckVictory();
Host.Run(3f);
Tap(GameObject.Find("WinMenu").transform.FindChild("NextLevelBtn").gameObject, "MenuCam");
Host.Run(1f);
Show("Next level " + levels.GetCurrentLevel());

static void Tap(GameObject target, string camera)
{
	EasyTouch.Tap(GameObject.Find(camera).camera.WorldToScreenPoint(target.transform.position));
}

static void Show(string when)
{
	GameObject lives = GameObject.Find("LifeCount");
	Console.WriteLine("== {0}: scene {1}, state {2}, max level {3}, lives {4} (next {5}), gold {6}", when,
		Application.loadedLevelName, GameState.GetState(),
		GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentMaxLevel(),
		lives == null ? "hidden" : lives.GetComponent<tk2dTextMesh>().text,
		lives == null ? "-" : GameObject.Find("LifeTimer").GetComponent<tk2dTextMesh>().text,
		GameObject.Find("GoldManager").GetComponent<GoldManager>().gold);
}
