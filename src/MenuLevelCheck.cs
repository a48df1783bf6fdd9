/*
 * Fills a menu's text with a caption and the current level number from LevelManager.
 */
using UnityEngine;

public class MenuLevelCheck : MonoBehaviour 
{
	public string MenuText;
	public bool newLine;
	public bool winMenu;

	public tk2dTextMesh textMesh;
	// Use this for initialization
	void Start () 
	{
		textMesh = transform.FindChild("MenuText").GetComponent<tk2dTextMesh>();
		// With caption "Retry" and level 4, winMenu gives "Retry\nLevel 4 Clear!", newLine gives
		// "Retry\nLevel 4", and otherwise "Retry Level 4".
		if(winMenu)
		{
			textMesh.text = string.Format("{0}\nLevel {1} Clear!", MenuText, GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentLevel());
		}
		else
		{
			if(newLine)
			{
				textMesh.text = string.Format("{0}\nLevel {1}", MenuText, GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentLevel());
			}
			else
			{
				textMesh.text = string.Format("{0} Level {1}", MenuText, GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentLevel());
			}
		}
	}
	
	/// <summary>
	/// Uses the same three formats as Start with a new caption, then commits the mesh.
	/// </summary>
	public void SetText(string text)
	{
		if(winMenu)
		{
			textMesh.text = string.Format("{0}\nLevel {1} Clear!", text, GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentLevel());
		}
		else
		{
			if(newLine)
			{
				textMesh.text = string.Format("{0}\nLevel {1}", text, GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentLevel());
			}
			else
			{
				textMesh.text = string.Format("{0} Level {1}", text, GameObject.Find("LevelManager").GetComponent<LevelManager>().GetCurrentLevel());
			}
		}	

		textMesh.Commit();
	}
}
