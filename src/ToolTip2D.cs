using UnityEngine;
using System.Collections.Generic;

public class ToolTip2D : MonoBehaviour 
{
	/// <summary>
	/// Shared by every instance. It is cleared on each level load, so objects must register again
	/// afterwards.
	/// </summary>
	static List<ToolTipBase> gObjs = new List<ToolTipBase>();
	static int ID = 0;

	GameObject tt;
	tk2dSlicedSprite tooltipBase;
	tk2dTextMesh text;

	int currentID = -1, lastNum = -1;
	int loopNum = 0;

	void Start () 
	{
		if(tt == null)
		{
			tt = transform.FindChild("TooltipParent").gameObject;
		}

		if(tooltipBase == null)
		{
			tooltipBase = tt.transform.FindChild("Tooltip_Base").GetComponent<tk2dSlicedSprite>();
		}

		if(text == null)
		{
			text = tt.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
		}

		tt.SetActive(false);
	}

	void OnEnable()
	{
		Messenger<bool>.AddListener("ClearTooltips", ClearTooltips);
	}

	void OnDisable()
	{
		Messenger<bool>.RemoveListener("ClearTooltips", ClearTooltips);
	}

	void OnLevelWasLoaded(int level)
	{
		gObjs.Clear();

		if(tt != null)
		{
			Destroy(tt);
		}

		// A fresh tooltip is loaded from Resources for each level and parented under this object.
		tt = (GameObject)Instantiate(Resources.Load("Tooltip/TooltipParent"));
		tt.name = "TooltipParent";
		tt.transform.parent = transform;
		// Hidden until an object is pointed at, and no entry of the new list is shown yet.
		tt.SetActive(false);
		lastNum = -1;

		tooltipBase = tt.transform.FindChild("Tooltip_Base").GetComponent<tk2dSlicedSprite>();
		text = tt.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
	}

	void ClearTooltips(bool val)
	{
	}

	void Update () 
	{
		if(loopNum >= gObjs.Count)
		{
			loopNum = 0;
		}

		if(gObjs.Count > 0)
		{
			Ray ray;
			RaycastHit hit;
			bool hitSomething = false;
			// Raycasts at most five entries per frame and picks up where the last frame stopped.
			// With 12 entries the frames check 0–4, 5–9, 10–11, then wrap to 0.
			int loopTill = loopNum + 5;

			if(loopTill >= gObjs.Count)
			{
				loopTill = gObjs.Count;
			}

			for(int i = loopNum; i < loopTill; i++)
			{
				ray = gObjs[i].GetCamera().ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
				
				if(gObjs[i].gObj.collider.Raycast(ray, out hit, 100.0f))
				{
					currentID = i;
					// While the pointer hovers, scanning restarts at the hit entry, so that entry
					// is checked first next frame.
					loopNum = i;
					
					ShowTooltip(i);

					lastNum = i;
					
					hitSomething = true;
					break;
				}
			}

			if(!hitSomething)
			{
				if(lastNum != -1)
				{
					tt.SetActive(false);
				}

				loopNum = loopTill;
				lastNum = -1;
			}
		}
	}

	void ShowTooltip(int num)
	{
		// The tooltip is rebuilt only when the hovered entry changes. It moves under that object
		// and takes its layer, so the same camera draws it.
		if(lastNum != num)
		{
			Debug.LogWarning(gObjs[num].text);
			text.text = gObjs[num].text;
			
			tt.transform.parent = gObjs[num].gObj.transform;
			tt.transform.localPosition = new Vector3(gObjs[num].GetOffset().x, gObjs[num].GetOffset().y, -5 + gObjs[num].GetOffset().z);
			tt.transform.localScale = new Vector3(0.3f * gObjs[num].GetScale().x, 0.3f * gObjs[num].GetScale().y, 0.3f);
			
			tt.layer = gObjs[num].gObj.layer;
			
			tooltipBase.gameObject.layer = tt.layer;
			text.gameObject.layer = tt.layer;
			
			// Width is 30 per character and height is 100 per started block of 40 characters. 50
			// characters gives 1500 by 200.
			tooltipBase.dimensions = new Vector2(text.text.Length * 30.0f, Mathf.CeilToInt(text.text.Length / 40.0f)  * 100.0f);
		}

		if(lastNum == -1)
		{
			tt.SetActive(true);
		}
	}

	/// <summary>
	/// Uses a scale of (1, 1).
	/// </summary>
	public static void AddToList(GameObject gObj, Camera c, string tooltipText, Vector3 offset)
	{
		AddToList(gObj, c, tooltipText, offset, new Vector2(1, 1));
	}

	public static void AddToList(GameObject gObj, Camera c, string tooltipText, Vector3 offset, Vector2 scale)
	{
		ToolTipBase ttb = new ToolTipBase();
		ttb.SetToolTip(gObj, c, tooltipText, ID, offset, scale);
		gObjs.Add(ttb);
		ID++;
	}
}
