/*
 * Pulses a tk2d text mesh between faint and fully visible while the start screen shows, then fades
 * it out and destroys its object once the World level loads. Awake finds the StartBackground
 * sprite and its four Whitey children and makes each opaque white. Update keeps the background
 * opaque during the pulse.
 */
using UnityEngine;

public class BlinkScriptGuiText : MonoBehaviour
{
	tk2dTextMesh text;
	float sinValue;
	tk2dSprite FadeOutBackground;
	tk2dSprite[] FadeOutBackgroundWhite = new tk2dSprite[4];
	bool fadeOutWorld;
	void Awake(){
		FadeOutBackground = GameObject.Find("StartBackground").GetComponent<tk2dSprite>();
		for(int i = 0; i < FadeOutBackgroundWhite.Length; i ++)
		{
			FadeOutBackgroundWhite[i] = FadeOutBackground.transform.FindChild("Whitey" + i).GetComponent<tk2dSprite>();
			Color c = Color.white;
			c.a = 1f;
			FadeOutBackgroundWhite[i].color = c;
		}
	}
	// Use this for initialization
	void Start ()
	{	
		text = GetComponent<tk2dTextMesh>();
	}
	// Update is called once per frame
	void Update ()
	{
		if(!fadeOutWorld)
		{
			sinValue += Time.deltaTime * 2;
			float pulse = Mathf.Sin(sinValue);
			// Folding negative values gives |sin|, so alpha stays between 0.3 and 1.0; sinValue
			// 0.5 gives a pulse of about 0.48 and an alpha of about 0.64.
			if(pulse < 0f)
				pulse *= -1f;
			Color c= text.color;
			c.a = 0.3f + (pulse * 0.7f);
			text.color = c;
			Color color = FadeOutBackground.color;
			color.a = 1f;
			FadeOutBackground.color = color;
		}else{
			Color c = text.color;
			// Alpha drops by one per second, so fully visible text is gone after about a second.
			c.a -= Time.deltaTime;
			
			text.color = c;
			
			if(c.a < 0.01f)
				Destroy(this.gameObject);
		}
	}
	void OnLevelWasLoaded(int level){
		// The flag keeps the broadcast to a single time.
		if(Application.loadedLevelName == "World" && fadeOutWorld == false)
		{
			Messenger<bool>.Broadcast("StartFadingWorldMap",true);
			fadeOutWorld = true;
		}
	}
}
