using UnityEngine;

/// <summary>
/// Collects a level's tiles by tag into three arrays. LoadTileObjects must run before any lookup or
/// getter, or the arrays are null.
/// </summary>
public class TileManager : MonoBehaviour 
{
	public enum WorldTypes
	{
		Desert, Forest, Archipelago, Meadow, CandyLand, SnowLand, Swamp, Water, Heaven, Volcano, HotChocolate, IceMountain, ForestWithStream
	};

	TileBase[] colorTiles;
	BoxCollider[] normalTiles;
	TileBase[] goalTiles;

	int colorTileCount;
	Material matGreen, matWhite, matYellow, matRed;
	Material gateGreen, gateYellow, gateRed;

	void Start()
	{

	}

	/// <summary>
	/// Loads all of the color tiles, normal tiles (including teleports) and goal tiles in the scene by their tags
	/// </summary>
	public void LoadTileObjects()
	{
		colorTileCount = 0;

		//Gathering the colortiles
		GameObject[] colorTileObjs = GameObject.FindGameObjectsWithTag("1ColorTile");
		colorTiles = new TileBase[colorTileObjs.Length];

		//adding them to the list
		for(int i = 0; i< colorTileObjs.Length; i++)
		{

			// colorTileCount starts at 0 and rises with i, so it always equals i here.
			colorTiles[colorTileCount] = colorTileObjs[i].GetComponent<TileBase>();

			colorTileCount++;
		}

		//gathering the normaltiles
		GameObject[] normalTileObjs = GameObject.FindGameObjectsWithTag("NormalTile");
		GameObject[] teleports = GameObject.FindGameObjectsWithTag("Teleport");
		// Teleports go after the normal tiles in one array. With 10 normal tiles and 2 teleports,
		// the teleports sit at indices 10 and 11.
		normalTiles = new BoxCollider[normalTileObjs.Length + teleports.Length];

		for(int i = 0; i < normalTileObjs.Length; i++)
		{
			normalTiles[i] = normalTileObjs[i].GetComponent<BoxCollider>();
		}

		for(int i = 0; i < teleports.Length; i++)
		{
			normalTiles[normalTileObjs.Length + i] = teleports[i].GetComponent<BoxCollider>();
		}


		//Gathering the goaltiles
		GameObject[] goalTileObjs = GameObject.FindGameObjectsWithTag("GoalTile");
		goalTiles = new TileBase[goalTileObjs.Length];
		
		//adding them to the list
		for(int i = 0; i< goalTileObjs.Length; i++)
		{
			goalTiles[i] = goalTileObjs[i].GetComponent<TileBase>();
		}
	}

	/// <summary>
	/// Searches color, then normal, then goal tiles, and the first match wins. Every stored tile
	/// needs a TileNumber. Returns null if no number matches.
	/// </summary>
	public GameObject GetGameObjectByTileNumber(int ID)
	{
		for(int i = 0; i < colorTiles.Length; i++)
		{
			if(colorTiles[i].GetComponent<TileNumber>().GetNumber() == ID)
			{
				return colorTiles[i].gameObject;
			}
		}

		for(int i = 0; i < normalTiles.Length; i++)
		{
			if(normalTiles[i].GetComponent<TileNumber>().GetNumber() == ID)
			{
				return normalTiles[i].gameObject;
			}
		}

		for(int i = 0; i < goalTiles.Length; i++)
		{
			if(goalTiles[i].GetComponent<TileNumber>().GetNumber() == ID)
			{
				return goalTiles[i].gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// These getters return the stored arrays themselves, so changes made by a caller show up here.
	/// </summary>
	public BoxCollider[] GetNormalTiles()
	{
		return normalTiles;
	}

	public TileBase[] GetColorTiles()
	{
		return colorTiles;
	}

	public TileBase[] GetGoalTiles()
	{
		return goalTiles;
	}
}
