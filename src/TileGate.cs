/*
 * Animates a gate that opens with a key. Start caches the Keyhole, Keyhole/Top, Particle and Gate
 * children, builds reusable iTween settings, turns the collider off and applies the shared gate
 * material. A "KeyPickUp" message carrying true turns the collider on. "KeyRotatingLock" runs a
 * timed opening sequence. ResetValues puts the starting transforms back and turns the collider off
 * again. The facing is stored as an enum, and SetDirection and GetDirectionInt convert it to and
 * from a separate integer numbering.
 */
using UnityEngine;
using System.Collections;

public class TileGate : MonoBehaviour 
{
	private GameObject gate;
	private GameObject top;
	private GameObject keyhole;
	private ParticleSystem particleSystem;
	
	private Hashtable htScaleGate = new Hashtable(); 
	private Hashtable htScaleKeyhole = new Hashtable();
	private Hashtable htRotateTop = new Hashtable();
	
	/// <summary>
	/// ResetValues writes these local transforms back to undo the opening animation.
	/// </summary>
	private Vector3 startGateScale = new Vector3(2, 2, 1);
	private Vector3 startGatePosition = new Vector3(0, 0, 0.8f);
	private Vector3 startKeyHolePosition = new Vector3(0, .32f, 3.06f);
	private Vector3 startKeyHoleScale = new Vector3(7, 6, 3);
	private Vector3 startTopScale = new Vector3(1, 1.1f, 1);
	private Vector3 startTopPosition = new Vector3(-0.098f, 0.03f, 0.124f);

	public enum FacingDirection
	{
		/// <summary>
		/// Enum values run Up 0, Right 1, Down 2, Left 3, which differ from the codes used by
		/// SetDirection and GetDirectionInt.
		/// </summary>
		Up=0,
		Right,
		Down,
		Left
	};
	public FacingDirection facingDir = FacingDirection.Left;

	
	void Start () 
	{
		keyhole = transform.FindChild("Keyhole").gameObject;
		top = transform.FindChild("Keyhole").FindChild("Top").gameObject;
		particleSystem = transform.FindChild("Particle").GetComponent<ParticleSystem>();
		gate = transform.FindChild("Gate").gameObject;
		
		// These tables are built once and reused each time the gate opens; the gate flattens to a
		// z scale of 0.25 over 0.25 seconds.
		htScaleGate.Add("z", 0.25f);
		htScaleGate.Add("time", 0.25f);
		htScaleGate.Add("easetype", iTween.EaseType.easeInCubic);

		htScaleKeyhole.Add("x", 0.01f);
		htScaleKeyhole.Add("y", 0.01f);
		htScaleKeyhole.Add("z", 0.01f);
		htScaleKeyhole.Add("easetype", iTween.EaseType.easeOutCubic);
		htScaleKeyhole.Add("time", 0.35f);
		
		// RotateAdd turns the top relative to its current angle, so each opening adds another -45
		// degrees on y.
		htRotateTop.Add("y", -45f);
		htRotateTop.Add("easetype", iTween.EaseType.easeInOutCubic);
		htRotateTop.Add("time", 0.5f);

		// The gate cannot be touched until a key pickup turns the collider on.
		GetComponent<BoxCollider>().enabled = false;
		
		RefreshMaterial();
	}
	
	void OnEnable()
	{
		Messenger<bool>.AddListener("KeyPickUp", new Callback<bool>(KeyPickedUp));
		Messenger<bool>.AddListener("KeyRotatingLock", new Callback<bool>(StartAnimation));
	}
	
	void OnDisable()
	{
		Messenger<bool>.RemoveListener("KeyPickUp", new Callback<bool>(KeyPickedUp));
		Messenger<bool>.RemoveListener("KeyRotatingLock", new Callback<bool>(StartAnimation));
	}
	
	void KeyPickedUp(bool val)
	{
		// A false value changes nothing; only ResetValues turns the collider back off.
		if(val)
		{
			GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	void StartAnimation(bool val)
	{
		// The bool is ignored, so any broadcast starts the sequence.
		StartCoroutine(StartRotateEnd());
	}
	
	IEnumerator StartRotateEnd()
	{
		// Timeline: at 0.05 s the top turns while the gate flattens, at 0.55 s the keyhole shrinks
		// to 0.01, and at 0.8 s the particles play.
		yield return new WaitForSeconds(0.05f);
		
		iTween.RotateAdd(top, htRotateTop);
		iTween.ScaleTo(gate, htScaleGate);

		yield return new WaitForSeconds(0.5f);
		iTween.ScaleTo(keyhole, htScaleKeyhole);
		
		yield return new WaitForSeconds(0.25f);
		particleSystem.Play();
	}
	
	public void ResetValues()
	{
		gate.transform.localPosition = startGatePosition;
		gate.transform.localScale = startGateScale;
		
		keyhole.transform.localPosition = startKeyHolePosition;
		keyhole.transform.localScale = startKeyHoleScale;
		
		top.transform.localPosition = startTopPosition;
		top.transform.localScale = startTopScale;
		// Resetting the rotation undoes the added -45-degree turns.
		top.transform.localRotation = Quaternion.identity;
		
		collider.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public FacingDirection Rotate(int dir)
	{
		// A dir of 1 turns clockwise (Up, Right, Down, Left); any other value turns the opposite
		// way. The new facing is returned.
		if(dir==1)
		{
			switch(facingDir)
			{
				case FacingDirection.Up: facingDir = FacingDirection.Right; break;
				case FacingDirection.Right: facingDir = FacingDirection.Down; break;
				case FacingDirection.Down: facingDir = FacingDirection.Left; break;
				case FacingDirection.Left: facingDir = FacingDirection.Up; break;
			}
		}
		else
		{
			switch(facingDir)
			{
				case FacingDirection.Up: facingDir = FacingDirection.Left; break;
				case FacingDirection.Left: facingDir = FacingDirection.Down; break;
				case FacingDirection.Down: facingDir = FacingDirection.Right; break;
				case FacingDirection.Right: facingDir = FacingDirection.Up; break;
			}			
		}
		
		return facingDir;
	}
	
	public void RefreshMaterial()
	{
		// Uses the cached gate, so it works only after Start has set it.
		gate.renderer.material = MaterialManager.endGateMaterial;
	}
	
	public void RefreshMaterialEditor(Material mat)
	{
		// Finds the child directly, so it works before Start has cached gate.
		transform.FindChild("Gate").renderer.material = mat;
	}
	
	public void SetDirection(int dir)
	{
		// Codes are 0 Left, 1 Up, 2 Right, 3 Down, the inverse of GetDirectionInt; any other code
		// leaves the facing unchanged.
		switch(dir)
		{
			case 0: facingDir = FacingDirection.Left; break;
			case 1: facingDir = FacingDirection.Up; break;	
			case 2: facingDir = FacingDirection.Right; break;
			case 3: facingDir = FacingDirection.Down; break;
		}
	}
	
	public int GetDirectionInt()
	{
		switch(facingDir)
		{
			case FacingDirection.Left: return 0; 
			case FacingDirection.Up: return 1; 
			case FacingDirection.Right: return 2; 
			case FacingDirection.Down: return 3;
			default: return -1;
		}
	}
}
