using UnityEngine;

[ExecuteInEditMode]
public class BillboardLaub : MonoBehaviour
{
	Transform mainCamTransform;
	Transform cachedTransform;
	
	void Start()
	{
		//save stuff in here
		mainCamTransform = Camera.mainCamera.transform;
		cachedTransform = transform;
	}
	
	void Update()
	{
		//See if billboard is in view
		Vector3 localPos = mainCamTransform.InverseTransformPoint(cachedTransform.position);
		// A z of 0 or more in camera space means the sprite is in front of the camera. Behind it,
		// the renderer is switched off.
		if(localPos.z >= 0)
		{
			//calculate angle based on height
			var dif = mainCamTransform.position - cachedTransform.position;
			// Only the height difference is kept, so the target is the camera at the sprite's own
			// height. The sprite turns only around the vertical axis.
			dif.x = 0;
			dif.z = 0;
			cachedTransform.LookAt(mainCamTransform.position - dif);
			
			//render it
			renderer.enabled = true;
		} else{
			renderer.enabled = false; //don't need to render if its offscreen
		}
	}
}
