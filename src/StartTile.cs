/*
 * Puts the loaded player on this start tile and numbers every tile before the level begins.
 * LoadPlayer gives each tile its number, then asks the CharacterManager found in Awake to start
 * the level. The player object later arrives through the "PlayerLoaded" message. It is renamed,
 * mirrored, frozen, raised above the tile and sent toward the neighbouring cell picked by
 * direction, and then "PlayerStart" is broadcast. The 0–3 direction value is changed by Rotate or
 * set directly by SetDirectionLoad.
 */
using UnityEngine;

public class StartTile : MonoBehaviour 
{
	private CharacterManager charManager;
	public bool MirrorLeftRight = false;
	public bool MirrorUpDown = false;
	private GameObject player;
	public int direction = 0;
	
	void Awake()
	{
		// LoadPlayer relies on this lookup by object name having found the manager.
		charManager = GameObject.Find ("CharacterManager").GetComponent<CharacterManager>();
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public void LoadPlayer()
	{
		// Numbering runs before StartLevel, so every tile already holds its index when the level
		// starts.
		SetTileNumbers();
		charManager.StartLevel();
	}
	
	void OnEnable()
	{
		// The listener exists only while this tile is enabled; OnDisable removes it with a new
		// delegate to the same method.
		Messenger<GameObject>.AddListener("PlayerLoaded", new Callback<GameObject>(PlayerDownloaded));
	}
	
	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("PlayerLoaded", new Callback<GameObject>(PlayerDownloaded));
	}
	
	void PlayerDownloaded(GameObject gObj)
	{
		gObj.name = "Player";
		gObj.GetComponent<Player>().SetMirrored(MirrorLeftRight, MirrorUpDown);
		
		Vector3 playerPosition = transform.position;
		// Places the player 0.4 units above the tile's centre.
		playerPosition.y += .4f;
		
		player = gObj;
		// Movement is switched off before the scripted first move and the "PlayerStart" broadcast.
		player.transform.GetComponent<Player>().CanMove = false;
		player.transform.position = playerPosition;
		
		
		
		MovePlayer();
		Messenger<bool>.Broadcast("PlayerStart", true);
	}	
	
	void SetTileNumbers()
	{
		// Colliders are gathered in a fixed tag order (StartTile, NormalTile, 1ColorTile,
		// 2ColorTile, GoalTile, Teleport), so start tiles get the lowest numbers: one start tile
		// and three normal tiles become 0, then 1 to 3.
		BetterList<BoxCollider> tiles = new BetterList<BoxCollider>();
		GameObject[] taggedObjects;
		
		taggedObjects = GameObject.FindGameObjectsWithTag("StartTile");
		for(int i=0; i<taggedObjects.Length; i++)
		{
			tiles.Add(taggedObjects[i].GetComponent<BoxCollider>());
		}
		
		taggedObjects = GameObject.FindGameObjectsWithTag("NormalTile");
		for(int i=0; i<taggedObjects.Length; i++)
		{
			tiles.Add(taggedObjects[i].GetComponent<BoxCollider>());
		}
		
		taggedObjects = GameObject.FindGameObjectsWithTag("1ColorTile");
		for(int i=0; i<taggedObjects.Length; i++)
		{
			tiles.Add(taggedObjects[i].GetComponent<BoxCollider>());
		}
		
		taggedObjects = GameObject.FindGameObjectsWithTag("2ColorTile");
		for(int i=0; i<taggedObjects.Length; i++)
		{
			tiles.Add(taggedObjects[i].GetComponent<BoxCollider>());
		}
		
		taggedObjects = GameObject.FindGameObjectsWithTag("GoalTile");
		for(int i=0; i<taggedObjects.Length; i++)
		{
			tiles.Add(taggedObjects[i].GetComponent<BoxCollider>());
		}
		
		taggedObjects = GameObject.FindGameObjectsWithTag("Teleport");
		for(int i=0; i<taggedObjects.Length; i++)
		{
			tiles.Add(taggedObjects[i].GetComponent<BoxCollider>());
		}
		
		for(int i=0; i<tiles.size; i++)
		{
			// Every tagged object needs a BoxCollider carrying a TileNumber component.
			tiles[i].GetComponent<TileNumber>().SetTileNumber(i);
		}
	}
	
	public void Rotate(int num)
	{
		// A num of 0 counts up and any other value counts down, wrapping within 0–3: from 3 with
		// num 0 it goes to 4, then 0; from 0 with num 1 it goes to -1, then 3.
		if(num == 0)
		{
			direction++;	
		}
		else
		{
			direction--;	
		}
		
		if(direction < 0)
		{
			direction = 3;
		}
		else if(direction > 3)
		{
			direction = 0;	
		}
	}
	
	void MovePlayer()
	{
		Vector3 newPos = player.transform.position;
		player.GetComponent<Player>().LoadColliders ();
		
		Player playerComponent = player.GetComponent<Player>();

		// Each direction gives a 2-unit offset, a yaw and a Player direction code: 0 is +z, yaw 0,
		// code 2; 1 is -x, yaw -90, code 1; 2 is -z, yaw 179, code 0; 3 is +x, yaw 90, code 3.
		switch(direction)
		{
			case 0: 
				newPos.z += 2;
				playerComponent.SetTargetRotation(new Vector3(0,0,0));
				playerComponent.SetCurrentDirection(2);
				playerComponent.Move(2, true);
				playerComponent.SetStartPositionGhost (newPos);
				break;
			case 1: 
				newPos.x -= 2;
				playerComponent.SetTargetRotation(new Vector3(0,-90,0));
				playerComponent.SetCurrentDirection(1);
				playerComponent.Move(1, true);
				playerComponent.SetStartPositionGhost (newPos);
				break;
			case 2: 
				newPos.z -= 2;
				playerComponent.SetTargetRotation(new Vector3(0,179,0));
				playerComponent.SetCurrentDirection(0);
				playerComponent.Move(0, true);
				playerComponent.SetStartPositionGhost (newPos);
				break;
			case 3: 
				newPos.x += 2;				
				playerComponent.SetTargetRotation(new Vector3(0,90,0));
				playerComponent.SetCurrentDirection(3);
				playerComponent.Move(3, true);
				playerComponent.SetStartPositionGhost (newPos);
				break;
		}
		
		// An object tagged "Ghost" must exist; it gets the same colliders and start position, then
		// is hidden.
		GameObject ghost = GameObject.FindGameObjectWithTag("Ghost");
		ghost.GetComponent<Player>().LoadColliders ();
		ghost.GetComponent<Player>().SetStartPositionGhost (newPos);
		ghost.SetActive(false);
	}
	
	void ScalePlayer()
	{
		iTween.ScaleTo(player, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 1.5f, "easeType", iTween.EaseType.easeOutBounce));
	}
	
	
	/// <summary>
	/// Unlike Rotate, this value is not wrapped into 0–3.
	/// </summary>
	public void SetDirectionLoad(int dir)
	{
		direction = dir;
	}
}
