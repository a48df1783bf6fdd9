using UnityEngine;

public class LoadWorld : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
		
	public void LoadGame()
	{
		// Loads the scene named World, where LifeManager turns on the lives display.
		Application.LoadLevel("World");
	}
}
