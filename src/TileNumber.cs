/*
 * Holds a tile's number, which is -1 until set, and an occupied flag whose changes take effect
 * only after a delay.
 */
using UnityEngine;
using System.Collections;

public class TileNumber : MonoBehaviour 
{
	public bool occupied;
	public int number = -1;

	void Start()
	{

	}

	public void SetTileNumber(int num)
	{
		number = num;
	}

	public int GetNumber()
	{
		return number;
	}

	public void SetOccupied(bool val, float delay)
	{
		StartCoroutine(SetVal(val, delay));
	}

	/// <summary>
	/// Overlapping calls each run on their own, so whichever delay ends last sets the final value.
	/// </summary>
	IEnumerator SetVal(bool val, float time)
	{
		yield return new WaitForSeconds(time);
		occupied = val;
	}

	public bool GetOccupied()
	{
		return occupied;
	}
}
