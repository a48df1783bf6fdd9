/*
 * Drifts a cloud sprite sideways while fading it in over about one second, and respawns it once it
 * passes beyond x from -85 to 725. RandomizeStartPosition picks direction, position, speed and
 * sprite and restarts the fade that Update advances.
 */
using System;
using UnityEngine;

public class CloudScript : MonoBehaviour {
    tk2dSprite sprite;
    float randMoveSpeed = 1f;
    CloudSpawnSide spawnSide = CloudSpawnSide.Left;

    bool fadeIn;
    float fadeInVal;

	void Start () 
    {
        // RandomizeStartPosition calls sprite.SetSprite, so the sprite must be found first.
        if(sprite == null)
        {
            sprite = GetComponent<tk2dSprite>();
        }
        sprite.color = new Color(1,1,1,0);
        RandomizeStartPosition();
    }
	
	void Update () 
    {
        if(fadeIn)
        {
            fadeInVal += Time.deltaTime;
            // Clamps alpha at 1 and stops fading.
            if(fadeInVal >= 1f)
            {
                fadeInVal = 1f;
                fadeIn = false;
            }
            sprite.color = new Color(1,1,1,fadeInVal);
        }
	    if(spawnSide == CloudSpawnSide.Left)
        {
            transform.position += new Vector3(randMoveSpeed, 0, 0) * Time.deltaTime;
            // Past the right edge the cloud hides, then respawns elsewhere.
            if(transform.position.x > 725)
            {
                sprite.color = new Color(1, 1, 1, 0);
                fadeInVal = 0;
                RandomizeStartPosition();
            }
        }
        if(spawnSide == CloudSpawnSide.Right)
        {
            transform.position += new Vector3(-randMoveSpeed, 0, 0) * Time.deltaTime;
            if(transform.position.x < -85)
            {
                sprite.color = new Color(1, 1, 1, 0);
                fadeInVal = 0;
                RandomizeStartPosition();
            }
            
        }
	}
    enum CloudSpawnSide
    {
        Left,
        Right
    }
    void RandomizeStartPosition()
    {
        float spawnSideVal = UnityEngine.Random.Range(0f,2f);
        // Range 0 to 2 gives each direction an even chance.
        if(spawnSideVal < 1f)
        {
            spawnSide = CloudSpawnSide.Right;
        }
        else
        {
            spawnSide = CloudSpawnSide.Left;
        }
        float yPos = UnityEngine.Random.Range(-400f,1000f);
        // Spawns anywhere across the span, not only at an edge.
        float xPos = UnityEngine.Random.Range(-85f, 725f);
        randMoveSpeed = UnityEngine.Random.Range(1f,3f);
        // Integer Range excludes the maximum, so this is 1 or 2.
        int cloudType = UnityEngine.Random.Range(1, 3);

        transform.position = new Vector3(xPos, yPos,11);
        sprite.SetSprite(string.Format("Cloud{0}", cloudType));
        fadeIn = true;
    }
}
