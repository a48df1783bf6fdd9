using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The character on the tiles, and the ghost that shows its start. Directions: 0 is -z, 1 is -x,
/// 2 is +z and 3 is +x; one move is one tile, 2 units.
/// </summary>
public class Player : MonoBehaviour
{
	public bool CanMove;

	bool mirrorLeftRight;
	bool mirrorUpDown;
	Vector3 targetRotation;
	int currentDirection;
	Vector3 startPositionGhost;
	List<Collider> tiles;

	static Vector3[] directions = { new Vector3(0, 0, -1), new Vector3(-1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 0) };

	public void SetMirrored(bool leftRight, bool upDown)
	{
		mirrorLeftRight = leftRight;
		mirrorUpDown = upDown;
	}

	/// <summary>
	/// Takes the level's normal, teleport, color and goal tile colliders from the TileManager.
	/// </summary>
	public void LoadColliders()
	{
		TileManager tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
		tiles = new List<Collider>(tileManager.GetNormalTiles());
		foreach(TileBase tile in tileManager.GetColorTiles())
			tiles.Add(tile.collider);
		foreach(TileBase tile in tileManager.GetGoalTiles())
			tiles.Add(tile.collider);
	}

	public void SetTargetRotation(Vector3 rot)
	{
		targetRotation = rot;
		transform.localRotation = Quaternion.Euler(rot);
	}

	public void SetCurrentDirection(int dir)
	{
		currentDirection = dir;
	}

	public void Move(int dir, bool first)
	{
		currentDirection = dir;
		transform.position += directions[dir] * 2;
	}

	public void SetStartPositionGhost(Vector3 pos)
	{
		startPositionGhost = pos;
	}
}
