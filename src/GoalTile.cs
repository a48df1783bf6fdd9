using UnityEngine;

/// <summary>
/// Marker component. Unity adds a TileBase to the same object when this is added.
/// </summary>
[RequireComponent (typeof(TileBase))]
public class GoalTile : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
