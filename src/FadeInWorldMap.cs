/*
 * Fades the world-map sprites in while a start background and its four overlay children fade out.
 * Awake removes the component when no "StartCamera" exists. Otherwise it finds the LevelManager
 * and the "StartBackground" sprite. It then gathers every tk2dSprite and tk2dSlicedSprite under
 * this object and sets their alpha to fadeAlpha, which starts at 0. A "StartFadingWorldMap"
 * message sets startFading. From then on, Update raises fadeAlpha by the frame time, gives the map
 * sprites that alpha and gives the overlays 1 - fadeAlpha. Once fadeAlpha reaches 1, it destroys
 * the background's grandparent and this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeInWorldMap : MonoBehaviour {
	LevelManager levelManager;
	
	tk2dSprite FadeOutBackground;
	
	/// <summary>
	/// An object carrying both sprite types lands only here, because AddChildrenToList checks
	/// tk2dSprite first.
	/// </summary>
	List<tk2dSprite> sprites = new List<tk2dSprite>();
	List<tk2dSlicedSprite> slicedSprites = new List<tk2dSlicedSprite>();
	
	/// <summary>
	/// Filled from the children "Whitey0" to "Whitey3" of the start background.
	/// </summary>
	tk2dSprite[] FadeOutBackgroundWhite = new tk2dSprite[4];
	
	bool startFading;
	/// <summary>
	/// Starts at 0, so Awake leaves every collected sprite fully transparent until fading begins.
	/// </summary>
	float fadeAlpha;
	
	void Awake()
	{
		if(GameObject.Find("StartCamera") == null)
		{
			// Destroy takes effect only after this frame, so the return is what skips the rest of
			// Awake.
			Destroy(GetComponent<FadeInWorldMap>());
			return;
		}
		
		
		if(levelManager == null)
		{
			levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
		}
		
		if(GameObject.Find("StartBackground") == null)
		{
			Destroy(GetComponent<FadeInWorldMap>());
		}
		else
		{
			FadeOutBackground = GameObject.Find("StartBackground").GetComponent<tk2dSprite>();
		
			for(int i = 0; i < FadeOutBackgroundWhite.Length; i++)
			{
				FadeOutBackgroundWhite[i] = FadeOutBackground.transform.FindChild("Whitey"+i).GetComponent<tk2dSprite>();
			}
			
			AddChildrenToList(gameObject);
			
			for(int i = 0; i < sprites.Count; i++)
			{
				Color co = sprites[i].color;
				co.a = fadeAlpha;
				sprites[i].color = co;
			}
			
			for(int i = 0; i < slicedSprites.Count; i++)
			{
				Color co = slicedSprites[i].color;
				co.a = fadeAlpha;
				slicedSprites[i].color = co;
			}
		}
	}
	
	void Update()
	{
		int levelNumber;
		
		if(startFading)
		{
			// The check runs before the increment, so the last frame still paints once with
			// fadeAlpha at or just above 1.
			if(fadeAlpha >= 1)
			{
				startFading = false;
				
				// Removing the grandparent also takes the overlay and its Whitey children with it.
				Destroy(FadeOutBackground.transform.parent.parent.gameObject);
				
				Destroy(GetComponent<FadeInWorldMap>());
			}
			else
			{
				fadeAlpha += Time.deltaTime;
			}
			
			//Set regular sprites' color
			for(int i = 0; i < sprites.Count; i++)
			{
				Color co = sprites[i].color;
				
				if(sprites[i].name == "Background")
				{
					if(int.TryParse(sprites[i].transform.parent.name, out levelNumber))
					{
						// Backgrounds of levels above the current maximum stay at 40%: with max 5,
						// parent "6" gets 0.4 * fadeAlpha and parent "5" gets the full value.
						if(levelNumber > levelManager.GetCurrentMaxLevel())
						{
							co.a = fadeAlpha*0.4f;
						}
						else
						{
							co.a = fadeAlpha;
						}
					}
					else
					{
						co.a = fadeAlpha;
					}
				}
				else if(sprites[i].name.Contains("LevelCircle"))
				{
					if(int.TryParse(sprites[i].transform.parent.name, out levelNumber))
					{
						// Uses >= unlike the background check, so with max 5 the circle of level 5
						// is dimmed while its background is not.
						if(levelNumber >= levelManager.GetCurrentMaxLevel())
						{
							co.a = fadeAlpha*0.4f;
						}
						else
						{
							co.a = fadeAlpha;
						}
					}
					else
					{
						co.a = fadeAlpha;
					}
				}
				else
				{
					co.a = fadeAlpha;
				}
				
				sprites[i].color = co;
			}
			
			//Set sliced sprites' color
			for(int i = 0; i < slicedSprites.Count; i++)
			{
				Color co = slicedSprites[i].color;
				
				if(slicedSprites[i].name == "Background")
				{
					if(int.TryParse(slicedSprites[i].transform.parent.name, out levelNumber))
					{
						if(levelNumber > levelManager.GetCurrentMaxLevel())
						{
							co.a = fadeAlpha*0.4f;
						}
						else
						{
							co.a = fadeAlpha;
						}
					}
					else
					{
						co.a = fadeAlpha;
					}
				}
				else if(slicedSprites[i].name.Contains("LevelCircle"))
				{
					if(int.TryParse(slicedSprites[i].transform.parent.name, out levelNumber))
					{
						if(levelNumber >= levelManager.GetCurrentMaxLevel())
						{
							co.a = fadeAlpha*0.4f;
						}
						else
						{
							co.a = fadeAlpha;
						}
					}
					else
					{
						co.a = fadeAlpha;
					}
				}
				else
				{
					co.a = fadeAlpha;
				}
				
				slicedSprites[i].color = co;
			}
			
			Color overlayColor = FadeOutBackground.color;
			// The overlay keeps its own RGB, and the Whitey children below receive that same RGB
			// along with the alpha.
			overlayColor.a = (1-fadeAlpha);
			
			for(int j=0; j < FadeOutBackgroundWhite.Length; j++)
			{
				FadeOutBackgroundWhite[j].color = overlayColor;
			}
			
			FadeOutBackground.color = overlayColor;
		}
	}
	
	void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled or destroyed component stops
		// receiving the message.
		Messenger <bool>.AddListener("StartFadingWorldMap", StartFadingWorldMap);
	}
	
	void OnDisable()
	{
		Messenger <bool>.RemoveListener("StartFadingWorldMap", StartFadingWorldMap);
	}
	
	void StartFadingWorldMap(bool val)
	{
		Debug.Log("Start fading is happening");
		// Passing false pauses the fade at its current alpha.
		startFading = val;
	}
	
	void AddChildrenToList(GameObject obj)
	{
		// Walks all descendants depth-first, but never the starting object itself.
		for(int i = 0; i < obj.transform.childCount; i++)
		{
			if(obj.transform.GetChild(i).GetComponent<tk2dSprite>() != null)
			{
				sprites.Add(obj.transform.GetChild(i).GetComponent<tk2dSprite>());
			}
			else if(obj.transform.GetChild(i).GetComponent<tk2dSlicedSprite>() != null)
			{
				slicedSprites.Add(obj.transform.GetChild(i).GetComponent<tk2dSlicedSprite>());
			}
			
			AddChildrenToList(obj.transform.GetChild(i).gameObject);
		}
	}
}
