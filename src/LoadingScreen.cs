/*
 * Shows or hides a loading overlay when StartLoading or StopLoading messages arrive, listening
 * only while enabled. An empty text shows "Loading".
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour 
{
	//the background
	tk2dSprite BackgroundSprite;
	GameObject textObject;
	// Use this for initialization
	void Start () 
	{
		// Both children are found in Start, so a message arriving before Start finds these fields
		// unset.
		BackgroundSprite = transform.FindChild("Background").GetComponent<tk2dSprite>();
		textObject = transform.FindChild("LoadingText").gameObject;
	}

	void OnEnable()
	{
		Messenger<string>.AddListener("StartLoading", StartLoading);
		Messenger<bool>.AddListener("StopLoading", StopLoading);
	}
	
	void OnDisable()
	{
		Messenger<string>.RemoveListener("StartLoading", StartLoading);
		Messenger<bool>.RemoveListener("StopLoading", StopLoading);
	}
	void StartLoading(string val)
	{
		string printText = val;
		if(val == string.Empty)
		{
			printText = "Loading";
		}
		BackgroundSprite.gameObject.SetActive(true);
		textObject.SetActive(true);
		textObject.GetComponent<tk2dTextMesh>().text = printText;
	}

	void StopLoading(bool val)
	{
		BackgroundSprite.gameObject.SetActive(false);
		textObject.SetActive(false);
	}
}
