/*
 * Keeps the object facing the main camera every frame, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeLookAt : MonoBehaviour {
	
	void Update()
	{
		transform.LookAt(Camera.main.transform,Vector3.up);
	}
}
