using UnityEngine;

/// <summary>
/// Spins the sprite clockwise and pulses its scale between 1.75 and 2.25.
/// </summary>
public class AutoRotate : MonoBehaviour
{
	public float RotationSpeed = 100f;
	tk2dSprite sprite;
	// Use this for initialization
	void Start ()
	{
		if((GetComponent<tk2dSprite>()) != null)
			sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	float pulsePhase;
	void Update ()
	{
		pulsePhase += Time.deltaTime * 2;
 		transform.Rotate(new Vector3 (0,0,1),-RotationSpeed * Time.deltaTime);
		// Start leaves sprite null without a tk2dSprite, so this object must have one.
		sprite.scale = new Vector3(2 + (Mathf.Sin(pulsePhase) * 0.25f), 2 + (Mathf.Sin(pulsePhase) * 0.25f), 2);
	}
}
