/*
 * Once StartBlinking is called, the arrow bobs one unit around local y=40 and pulses its alpha
 * between 0.6 and 1 from the absolute sine, with a period of about 3.14 seconds.
 */
using UnityEngine;

public class LevelArrow : MonoBehaviour {

	bool blink;

	tk2dSprite sprite;

	float sinValue;

	void Awake () 
	{
		if(sprite == null)
		{
			sprite = GetComponent<tk2dSprite>();
		}        
	}
	
	void Start () 
	{
		
	}

    public void StartBlinking()
    {
        blink = true;
        renderer.enabled = true;
    }

	// Update is called once per frame
	void Update () 
	{
        if (blink)
        {
            sinValue += Time.deltaTime * 2;
            float sin = Mathf.Sin(sinValue);

            transform.localPosition = new Vector3(2, 40 + sin, -1);

            if(sin < 0)
            {
                sin = sin * -1;
            }

            Color newColor = sprite.color;
            newColor.a = 0.6f + sin* 0.4f;
            sprite.color = newColor;
        }
	}
}
