/*
 * Keeps a tile's filled flag, cleared at Start and exposed through a setter and getter.
 */
using UnityEngine;

public class HoleTile : MonoBehaviour 
{
	public bool Filled;
	// Use this for initialization
	void Start () 
	{
		Filled = false;
	}
	
	public void SetStatus(bool stat)
	{
		Filled = stat;
	}

	public bool GetStatus()
	{
		return Filled;
	}
}
