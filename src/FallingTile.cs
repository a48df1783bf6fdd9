/*
 * Drives a crumbling floor tile made of two child parts, Sides and Middle, that drop away over
 * successive steps. LoadTile or SetSteps prepares the parts. Each SetIsFalling call then counts
 * down stepsBeforeFall: the step that leaves one makes the sides fall, and the step that reaches
 * zero only cracks the tile. The middle falls once MakeTileFall runs while playerOnTile is still
 * set. Update animates whichever parts are flagged as falling and hides them when done, and Reset
 * restores both parts to the two-step state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallingTile : MonoBehaviour 
{	
	private AudioClip audioCrackLarge, audioCrackSmall, audioCrackFall;
	
	public int stepsBeforeFall = 2;			// How many steps does the player have before falling
	
	/// <summary>
	/// Child parts found by name; LoadTile or SetSteps must resolve them before Update, Reset or
	/// the fall methods use them.
	/// </summary>
	private GameObject Middle, Sides;
	private Transform MiddleTransform, SidesTransform;
	private Material mat;
	
	/// <summary>
	/// The falling flags choose which parts Update moves, and playerOnTile gates whether
	/// PlayerMoved may drop the middle.
	/// </summary>
	private bool middleFalling, sidesFalling, playerOnTile;
	/// <summary>
	/// Each speed grows while its part drops and goes back to zero when the part is hidden.
	/// </summary>
	private float middleFallSpeed, sidesFallSpeed;

	void Awake()
	{
		audioCrackLarge = (AudioClip)Resources.Load("Sound/Effects/FallingTile-CrackLarge");
		audioCrackSmall = (AudioClip)Resources.Load("Sound/Effects/FallingTile-CrackSmall");
		audioCrackFall = (AudioClip)Resources.Load("Sound/Effects/FallingTile-Falling");
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Load the tile from within the prefab
	public void LoadTile()
	{
		MiddleTransform = transform.FindChild("Middle");
		SidesTransform = transform.FindChild("Sides");
		
		Middle = MiddleTransform.gameObject;
		Sides = SidesTransform.gameObject;
		
		Sides.renderer.material = MaterialManager.fallingTile;
		SidesTransform.localPosition = new Vector3(0f, 0.2f, 0f);
		
		Middle.renderer.material = MaterialManager.fallingTile;
		MiddleTransform.localPosition = new Vector3(0f, 0.2f, 0f);
		
		collider.enabled = true;
		playerOnTile = false;

		// Values other than 1 or 2 leave the parts' active states as they were.
		if(stepsBeforeFall == 2)
		{
			Sides.SetActive(true);
			Middle.SetActive(true);
		}
		if(stepsBeforeFall == 1)
		{
			Middle.SetActive(true);
			Sides.SetActive(false);
		}
	}

	void OnEnable()
	{

	}
	
	void OnDisable()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Fall the middle
		if(middleFalling)
		{
			// Speed grows by 4 per second, so it passes 20 after about five seconds of falling;
			// the part is then hidden and put back at its rest height of 0.2 so it can be reused.
			middleFallSpeed += Time.deltaTime * 4;
			MiddleTransform.position -= new Vector3(0f, middleFallSpeed, 0f) * Time.deltaTime;
			
			if(middleFallSpeed > 20f)
			{
				MiddleTransform.localPosition = new Vector3(0f, 0.2f, 0f);
				middleFallSpeed = 0f;
				Middle.SetActive(false);
				middleFalling = false;
			}
		}
		
		// Fall the sides
		if(sidesFalling)
		{
			sidesFallSpeed += Time.deltaTime * 4;
			SidesTransform.position -= new Vector3(0f, sidesFallSpeed, 0f) * Time.deltaTime;
			
			if(sidesFallSpeed > 20f)
			{
				SidesTransform.localPosition = new Vector3(0f, 0.2f, 0f);
				sidesFallSpeed = 0f;
				Sides.SetActive(false);
				sidesFalling = false;
			}
		}
	}
	
	// Reset to intial state
	public void Reset()
	{
		SidesTransform.localPosition = new Vector3(0f, 0.2f, 0f);
		Sides.SetActive(true);
		sidesFalling = false;
		sidesFallSpeed = 0f;
		
		MiddleTransform.localPosition = new Vector3(0f, 0.2f, 0f);
		Middle.SetActive(true);
		middleFalling = false;
		middleFallSpeed = 0f;
		
		// Both parts are visible again, so the countdown is set back to match.
		stepsBeforeFall = 2;
	}
	
	/// <summary>
	/// Waits the given number of seconds, then hides the middle part.
	/// </summary>
	IEnumerator DisableObject(float time)
	{
		yield return new WaitForSeconds(time);
		Middle.SetActive(false);
	}
	
	void PlayerMoved()
	{
		// Acts only once the countdown has run out and MovedOffTile has not cleared the flag; the
		// box collider is disabled before the middle starts dropping.
		if(playerOnTile && stepsBeforeFall <= 0)
		{
			GetComponent<BoxCollider>().enabled = false;
			playerOnTile = false;
			
			audio.PlayOneShot(audioCrackFall);
			
			middleFalling = true;
		}
	}
	
	// Set the tiles to fall
	public void SetIsFalling()
	{
		playerOnTile = true;
		iTween.ShakePosition(gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.35f);
		// Worked example: from 2 the first step gives 1 and drops the sides; the second gives 0
		// and only plays the large crack, leaving the middle to PlayerMoved.
		stepsBeforeFall -= 1;
		
		if(stepsBeforeFall == 1)
		{
			audio.PlayOneShot(audioCrackSmall);
			
			sidesFalling = true;
		}
		else if(stepsBeforeFall <= 0)
		{
			audio.PlayOneShot(audioCrackLarge);
		}
	}
	
	public void MakeTileFall()
	{
		PlayerMoved();
	}
	
	public void MovedOffTile()
	{
		playerOnTile = false;
	}
	
	public void SetStepsEditor()
	{
		SetSteps(stepsBeforeFall);
	}
	
	// Change the material for editor mode
	public void SetSteps(int num, bool fromEditor = false, Material m = null)
	{
		if(num == stepsBeforeFall)
			return;
	
		// The children are resolved here because this can run before LoadTile has cached them.
		if(Sides == null || SidesTransform == null)
		{
			SidesTransform = transform.FindChild("Sides");
			Sides = SidesTransform.gameObject;
		}		
		if(Middle == null || MiddleTransform == null)
		{
			MiddleTransform = transform.FindChild("Middle");
			Middle = MiddleTransform.gameObject;
		}
		
		// Clamps to the two supported counts: 5 becomes 2, and 0 or a negative number becomes 1.
		if(num >= 2)
			stepsBeforeFall = 2;
		else if(num <= 1)
			stepsBeforeFall = 1;
		
		// The game path reloads the tile with the shared falling-tile material and rest positions,
		// while the editor path applies the caller's material m instead.
		if(!fromEditor)
		{
			LoadTile();
		}
		else
		{
			Debug.Log("Material : " + m);
			Middle.renderer.material = m;
			Sides.renderer.material = m;
		}
		
		if(stepsBeforeFall == 2)
		{
			Sides.SetActive(true);
			Middle.SetActive(true);
		}
		else if(stepsBeforeFall == 1)
		{
			Sides.SetActive(false);
			Middle.SetActive(true);
		}	
	}
	
	public void SetMaterial(Material m)
	{
		mat = m;
	}
}
