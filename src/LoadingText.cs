using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One line in the loading list; textColor is an inline tk2d colour code.
/// </summary>
public class LoadingClass
{
	public float progress;
	public string textColor;
	public string text;
	public int ID;
	public float time;
	public bool isDone;
	//set default vars
	public void SetID(int id)
	{
		textColor = "^cFFFF";
		ID = id;
		isDone = false;
		time = 0;
		progress = 0;
	}
}

public class LoadingText : MonoBehaviour 
{
	//list of all objects loading
	List<LoadingClass> loading;
	//text
	tk2dTextMesh text;
	//the id counter
	int LoadingClassIDNum;
	
	void Awake()
	{
		loading = new List<LoadingClass>();
	}
	// Use this for initialization
	void Start () 
	{
		text = GetComponent<tk2dTextMesh>();
		text.inlineStyling = true;
		Invoke("CheckText", .5f);
	}
	
	void CheckText()
	{
		//index of item to remove
		int removeIndex = -1;
		text.text = string.Empty;
		//add all list objects to the loading text
		for(int i = 0; i < loading.Count; ++i)
		{
			// Each line follows the earlier text behind its own colour code, so the newest entry
			// ends up last on screen.
			text.text = string.Format("{1} {0} {2} - {3}%", loading[i].textColor, text.text, loading[i].text, (int)(loading[i].progress*100));
			//if not at the last one
			if(i != loading.Count - 1)
			{
				text.text = string.Format("{0}\n", text.text);
			}
			//if loading has finished for the object
			if(loading[i].isDone)
			{
				// A finished line fades over about two seconds: alpha digit 15 - time*7.5 goes
				// from F at time 0 toward 0 as time nears 2, stepping 0.1 each 0.1 second tick.
				if(loading[i].time < 2)
				{
					int alphaDigit = (int)(15f - loading[i].time*7.5f);
					string hex = alphaDigit.ToString("X");
					loading[i].textColor = string.Format("^cFFF{0}", hex);
					loading[i].time += .1f;
				}
				else
		//remove that object from the list
					removeIndex = i;
			}
		}
		//commit changes
		text.Commit();
		//remove object from list
		if(removeIndex != -1)
			loading.RemoveAt(removeIndex);
		// Reschedules itself, polling every 0.1 seconds after a first wait of 0.5 seconds.
		Invoke("CheckText", .1f);
	}
	//add text, returns ID to send to class
	public int AddLoadingText(string text)
	{
		LoadingClass newClass = new LoadingClass();
		//set default values
		newClass.SetID(LoadingClassIDNum);
		//add text
		newClass.text = text;
		//get ready for next ID
		++LoadingClassIDNum;
		//add to list
		loading.Add(newClass);
		//return ID value
		return LoadingClassIDNum - 1;
	}
	
	//update progress and remove when finished..
	public void UpdateProgress(int num, float progress, bool done)
	{
		//find the first object with that ID, that hasnt finished
		for(int i = 0; i < loading.Count; ++i)
		{
			// Finished entries are skipped, so progress sent after done is ignored.
			if(!loading[i].isDone && loading[i].ID == num)
			{
				//update the progress
				loading[i].isDone = done;
				loading[i].progress = progress;
				break;
			}
		}
	}
}
