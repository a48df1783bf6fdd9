/*
 * Shows one tooltip for whichever registered object the mouse is over, using a single shared
 * static list that AddToList fills and a tooltip object made of a sliced-sprite background and a
 * text mesh. Each Update raycasts the mouse against the colliders of up to five entries from
 * loopNum onward, so a long list is scanned over several frames. On a hit, the tooltip is
 * parented, sized and layered onto that object and shown; on a miss, it is hidden and the scan
 * moves to the next five. Loading a level empties the list and rebuilds the tooltip object from
 * Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolTip2D : MonoBehaviour 
{
	/// <summary>
	/// Shared by every instance and emptied only on level load.
	/// </summary>
	static List<ToolTipBase> tooltips = new List<ToolTipBase>();
	static int ID = 0;

	GameObject tooltipParent;
	tk2dSlicedSprite tooltipBase;
	tk2dTextMesh textMesh;

	int currentID = -1, lastNum = -1;
	int loopNum = 0;

	void Start () 
	{
		if(tooltipParent == null)
		{
			tooltipParent = transform.FindChild("TooltipParent").gameObject;
		}

		if(tooltipBase == null)
		{
			tooltipBase = tooltipParent.transform.FindChild("Tooltip_Base").GetComponent<tk2dSlicedSprite>();
		}

		if(textMesh == null)
		{
			textMesh = tooltipParent.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
		}

		tooltipParent.SetActive(false);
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
		tooltips.Clear();

		if(tooltipParent != null)
		{
			Destroy(tooltipParent);
		}

		tooltipParent = (GameObject)Instantiate(Resources.Load("Tooltip/TooltipParent"));
		tooltipParent.name = "TooltipParent";
		tooltipParent.transform.parent = transform;
		// Hidden until an object is pointed at, and no entry of the new list is shown yet.
		tooltipParent.SetActive(false);
		lastNum = -1;

		tooltipBase = tooltipParent.transform.FindChild("Tooltip_Base").GetComponent<tk2dSlicedSprite>();
		textMesh = tooltipParent.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
	}

	void ClearTooltips(bool val)
	{
	}

	void Update () 
	{
		if(loopNum >= tooltips.Count)
		{
			loopNum = 0;
		}

		if(tooltips.Count > 0)
		{
			Ray ray;
			RaycastHit hit;
			bool hitSomething = false;
			// With 12 entries and loopNum 10, loopTill is clamped from 15 to 12, so entries 10 and
			// 11 are tested and the next miss wraps to 0.
			int loopTill = loopNum + 5;

			if(loopTill >= tooltips.Count)
			{
				loopTill = tooltips.Count;
			}

			for(int i = loopNum; i < loopTill; i++)
			{
				ray = tooltips[i].GetCamera().ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
				
				if(tooltips[i].gObj.collider.Raycast(ray, out hit, 100.0f))
				{
					currentID = i;
					// Keeping loopNum on the hit entry makes the next frame test it first.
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
					tooltipParent.SetActive(false);
				}

				loopNum = loopTill;
				lastNum = -1;
			}
		}
	}

	void ShowTooltip(int num)
	{
		// Layout is redone only when a different entry is hit, because Update sets lastNum just
		// after this returns.
		if(lastNum != num)
		{
			Debug.LogWarning(tooltips[num].text);
			textMesh.text = tooltips[num].text;
			
			tooltipParent.transform.parent = tooltips[num].gObj.transform;
			tooltipParent.transform.localPosition = new Vector3(tooltips[num].GetOffset().x, tooltips[num].GetOffset().y, -5 + tooltips[num].GetOffset().z);
			tooltipParent.transform.localScale = new Vector3(0.3f * tooltips[num].GetScale().x, 0.3f * tooltips[num].GetScale().y, 0.3f);
			
			tooltipParent.layer = tooltips[num].gObj.layer;
			
			tooltipBase.gameObject.layer = tooltipParent.layer;
			textMesh.gameObject.layer = tooltipParent.layer;
			
			// For example, 50 characters give a 1500 by 200 background.
			tooltipBase.dimensions = new Vector2(textMesh.text.Length * 30.0f, Mathf.CeilToInt(textMesh.text.Length / 40.0f)  * 100.0f);
		}

		if(lastNum == -1)
		{
			tooltipParent.SetActive(true);
		}
	}

	public static void AddToList(GameObject gObj, Camera cam, string tooltipText, Vector3 offset)
	{
		AddToList(gObj, cam, tooltipText, offset, new Vector2(1, 1));
	}

	public static void AddToList(GameObject gObj, Camera cam, string tooltipText, Vector3 offset, Vector2 scale)
	{
		ToolTipBase tooltip = new ToolTipBase();
		tooltip.SetToolTip(gObj, cam, tooltipText, ID, offset, scale);
		tooltips.Add(tooltip);
		ID++;
	}
}
