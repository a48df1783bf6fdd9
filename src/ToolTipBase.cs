/*
 * Holds one tooltip entry: the object whose collider is hit-tested, the camera that casts the
 * mouse ray, the text, a position offset, a scale and an id, all set at once by SetToolTip.
 */
using UnityEngine;

public class ToolTipBase
{
	public GameObject gObj;
	public string text = string.Empty;
	public Camera cam;
	public Vector3 posOffset;
	public Vector2 scale;
	public int ID;

	public void SetToolTip(GameObject obj, Camera c, string toolTipText, int id, Vector3 offset, Vector2 s)
	{
		gObj = obj;
		text = toolTipText;
		cam = c;
		posOffset = offset;
		scale = s;
		ID = id;
	}

	public GameObject GetGameObject()
	{
		return gObj;
	}

	public string GetText()
	{
		return text;
	}

	public Camera GetCamera()
	{
		return cam;
	}

	public int GetID()
	{
		return ID;
	}
	
	public Vector3 GetOffset()
	{
		return posOffset;
	}

	public Vector2 GetScale()
	{
		return scale;
	}
}
