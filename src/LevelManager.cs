using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the player's progress across scenes and starts levels. Every level is the scene "Level",
/// loaded afresh at each start; once it has loaded, its tiles are collected and the player is
/// brought in.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public const int MaxLevel = 20;

	/// <summary>
	/// The level camera's size, read by RotateCamera.
	/// </summary>
	public float cameraOrthoSize = 8.0f;

	int currentLevel = 1;
	int currentMaxLevel = 1;
	bool[] levelGuides = new bool[MaxLevel + 1];

	OfflineManager offlineManager;
	LifeManager lifeManager;

	void Start()
	{
		if(offlineManager == null)
			offlineManager = GameObject.Find("ServerConnector").GetComponent<OfflineManager>();
		if(lifeManager == null)
			lifeManager = GameObject.Find("LifeManager").GetComponent<LifeManager>();
	}

	void OnLevelWasLoaded(int level)
	{
		if(Application.loadedLevelName == "Level")
		{
			// Falling tiles show their parts only once loaded, and Recycle needs them loaded.
			foreach(FallingTile tile in GetTiles<FallingTile>())
				tile.LoadTile();
			GameObject.Find("TileManager").GetComponent<TileManager>().LoadTileObjects();
			GameObject.FindGameObjectWithTag("StartTile").GetComponent<StartTile>().LoadPlayer();
		}
	}

	/// <summary>
	/// The level is started only if OfflineManager grants a life.
	/// </summary>
	public void SetLevelStartNum(int level)
	{
		if(offlineManager.StartLevelRequest())
		{
			currentLevel = level;
			lifeManager.StartingLevel();
			GameState.SetState(GameState.GState.Gameplay, GameState.SubGState.Gameplay);
			Application.LoadLevel("Level");
		}
	}

	public void TryStartLevel(bool retry)
	{
		SetLevelStartNum(currentLevel);
	}

	public void EndLevel(bool won, bool loadWorld)
	{
		offlineManager.EndLevelRequest(currentLevel, won, loadWorld);
	}

	public void StartNextLevel()
	{
		EndLevel(true, false);
	}

	/// <summary>
	/// Puts back the level's movement markers, falling tiles and gates; a scene without them has
	/// nothing to reset.
	/// </summary>
	public void Recycle()
	{
		GameObject buffer = GameObject.Find("BufferMovement");
		if(buffer != null)
			buffer.GetComponent<BufferMovement>().ResetObjects();
		foreach(FallingTile tile in GetTiles<FallingTile>())
			tile.Reset();
		foreach(TileGate gate in GetTiles<TileGate>())
			gate.ResetValues();
	}

	/// <summary>
	/// The components T on the children of "Tiles".
	/// </summary>
	List<T> GetTiles<T>() where T : Component
	{
		List<T> found = new List<T>();
		GameObject tiles = GameObject.Find("Tiles");
		for(int i = 0; tiles != null && i < tiles.transform.childCount; i++)
		{
			T tile = tiles.transform.GetChild(i).GetComponent<T>();
			if(tile != null)
				found.Add(tile);
		}
		return found;
	}

	/// <summary>
	/// Sets the highest level open to play and has the level buttons check it.
	/// </summary>
	public void SetCurrentLevel(int level)
	{
		currentMaxLevel = level;
		Messenger<bool>.Broadcast("CheckLevelComplete", true);
	}

	public int GetCurrentMaxLevel()
	{
		return currentMaxLevel;
	}

	public int GetCurrentLevel()
	{
		return currentLevel;
	}

	public void SetLevelGuide(int level)
	{
		levelGuides[level] = true;
	}

	public float GetCameraOrthoSize()
	{
		return cameraOrthoSize;
	}
}
