/*
 * Runs one world-map level node, taking its level number from the GameObject's name. It colours
 * itself as done, current or locked by comparing that number with the level manager's highest
 * reached level. Friends on this level can show in up to four thumbnails, and a tap starts the
 * level when play is allowed. Awake gathers child sprites and fills the friend slots, and OnEnable
 * binds thumbnails and message listeners. Start then fetches the level manager before the first
 * CheckLevels, because CheckLevels reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelStarter : MonoBehaviour 
{
	/// <summary>
	/// Set from the GameObject's name in Awake, so a node name that is not an integer makes
	/// int.Parse throw.
	/// </summary>
	public int levelNum;

	public LevelManager levelManager;

	tk2dSprite levelLine;
	tk2dSprite levelSprite;
	BoxCollider col;
	bool canPlay;

	/// <summary>
	/// Parallel to thumbnails: slot k holds the user shown in thumbnail k, filled in order by
	/// friendsAdded.
	/// </summary>
	FriendUser[] friends = new FriendUser[4];
	GameObject[] thumbnails = new GameObject[4];

	/// <summary>
	/// Index of the next free friend slot, from 0 to 4; once it reaches friends.Length, further
	/// friends are ignored.
	/// </summary>
	int friendsAdded;

	Camera cam;

	bool isPressing;

	/// <summary>
	/// True while the gold menu is open; StartLevel refuses to start a level then.
	/// </summary>
	bool GoldMenuOpen;

	List<tk2dSprite> levelCircles = new List<tk2dSprite>();

	tk2dSprite levelArrow;
		// Use this for initialization
	void Awake()
	{
		//get the level num from the name of the gameobject
		levelNum = int.Parse(gameObject.name);
		//set the level num text
		transform.FindChild("LevelNum").GetComponent<tk2dTextMesh>().text = gameObject.name;
		transform.FindChild("LevelNum").GetComponent<tk2dTextMesh>().Commit();
		transform.FindChild("LevelNum").transform.localPosition = new Vector3(0,0, -1);
		//get sprite reference
		if(levelSprite == null)
		{
			levelSprite = transform.FindChild("Background").GetComponent<tk2dSprite>();
		}
		if(cam == null)
		{
			cam = GameObject.Find("WorldCam").GetComponent<Camera>();
		}
		col = GetComponent<BoxCollider>();

		// Collects LevelCircle1, LevelCircle2, and so on, stopping at the first missing index;
		// children 1, 2 and 4 would give only two circles.
		int i = 1;
		while(true)
		{
			if(transform.FindChild("LevelCircle" + i.ToString()) == null)
				break;
			levelCircles.Add(transform.FindChild("LevelCircle" + i.ToString()).GetComponent<tk2dSprite>());
			++i;
		}

		// Every slot gets a placeholder object, so the duplicate check in PlaceFriends compares
		// ids against these placeholders as well as real users.
		for(int j = 0; j < friends.Length; ++j)
		{
			friends[j] = new FriendUser();
		}
	}

	void OnEnable()
	{
		//set check listeners
		Messenger<bool>.AddListener("CheckLevelComplete", this.CheckLevels);
		Messenger<FriendUser>.AddListener("PlaceFriends", PlaceFriends);
		Messenger<bool>.AddListener("MenuOpen", GoldMenuChanged);

		EasyTouch.On_SimpleTap += CheckGestures;
		EasyTouch.On_TouchUp += TouchUp;


		//set thumbnails
		for(int i = 0; i < thumbnails.Length; ++i)
		{
			// Children Thumbnail-0 to Thumbnail-3 must exist, or .gameObject on a null result
			// throws.
			thumbnails[i] = transform.FindChild("Thumbnail-" + i).gameObject;
		}
		//reset friend count
		friendsAdded = 0;
	}

	void OnDisable()
	{
		
		//remove check listeners
		Messenger<bool>.RemoveListener("CheckLevelComplete", this.CheckLevels);
		Messenger<FriendUser>.RemoveListener("PlaceFriends", PlaceFriends);
		Messenger<bool>.RemoveListener("MenuOpen", GoldMenuChanged);


		EasyTouch.On_SimpleTap -= CheckGestures;
		EasyTouch.On_TouchUp -= TouchUp;

	}

	void GoldMenuChanged(bool open)
	{
		if(open)
		{
			GoldMenuOpen = true;
		}
		else
		{
			GoldMenuOpen = false;
		}
	}

	/// <summary>
	/// Accepts a user only if their CurrentLevel equals this node's number, a slot is free and no
	/// slot already holds the same FacebookId. The base64 picture is then decoded into a texture on
	/// a new material, shown in the next thumbnail with its first child, and given a tooltip with
	/// the user's name.
	/// </summary>
	void PlaceFriends(FriendUser user)
	{
		//if the user is on the same level
		if(user.CurrentLevel == levelNum)
		{
			//if there is more room
			if(friendsAdded < friends.Length)
			{
				bool isNewFriend = true;
				//make sure the friend isnt already added
				for(int i = 0; i < friends.Length; ++i)
				{
					if(friends[i] != null)
					{
						if(friends[i].FacebookId == user.FacebookId)
							isNewFriend = false;
					}
				}
				if(isNewFriend)
				{
					// LoadImage resizes the texture to the decoded image, so 32 by 32 is only its
					// initial size.
					Texture2D userPic = new Texture2D(32,32);
					userPic.LoadImage(System.Convert.FromBase64String(user.PictureString));

					Material mat = new Material(Shader.Find("Miretra Games/UnlitTexture"));
					mat.mainTexture = userPic;
					user.material = mat;

					friends[friendsAdded] = user;
					thumbnails[friendsAdded].renderer.material = mat;
					thumbnails[friendsAdded].renderer.enabled =true;
					thumbnails[friendsAdded].transform.GetChild(0).renderer.enabled = true;

					ToolTip2D.AddToList(thumbnails[friendsAdded], cam, user.Name, new Vector3(0,1,4), new Vector2(0.05f,0.05f));
					++friendsAdded;

				}
			}
		}
	}
	
	void Start()
	{
		//get the level manager
		if(levelManager == null)
			levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();

		//check if can play
		CheckLevels(true);

		ToolTip2D.AddToList(levelSprite.gameObject, cam, string.Format("Level {0}", levelNum), new Vector3(0, 32, 0));

	}

	void CheckGestures(Gesture gesture)
	{
		if(!isPressing)
			{
			}
	}
	void TouchUp(Gesture gesture)
	{
		isPressing = false;
	}

	/// <summary>
	/// Three cases against GetCurrentMaxLevel: with a max of 5, level 3 is done (opaque circles,
	/// "Level Done"), level 5 is current (half-transparent circles, "Level Icon", blinking arrow),
	/// and level 7 is locked (canPlay false, half-transparent sprite, "Level Lock").
	/// </summary>
	void CheckLevels(bool val)
	{
		if(levelNum <  levelManager.GetCurrentMaxLevel())
		{
			canPlay = true;
			levelSprite.color = new Color(1,1,1,1);
			if(levelLine != null)
			{
				levelLine.color = new Color(0,1,1,1);
			}

			for(int i = 0; i < levelCircles.Count; ++i)
			{
				levelCircles[i].color = new Color(1,1,1,1);
			}

			levelSprite.SetSprite("Level Done");

		}
		else if(levelNum == levelManager.GetCurrentMaxLevel())
		{
			canPlay = true;
			gameObject.GetComponent<BoxCollider>();
			levelSprite.color = new Color(1,1,1,1);
			if(levelLine != null)
			{
				levelLine.color = new Color(1,1,1,0.4f);
			}
			for(int i = 0; i < levelCircles.Count; ++i)
			{
				levelCircles[i].color = new Color(1,1,1,0.5f);
			}

			levelSprite.SetSprite("Level Icon");
			// The single arrow is found once by name, then re-parented under whichever node is
			// current, so it moves with that node.
			if(levelArrow == null)
				levelArrow = GameObject.Find("LevelArrow").GetComponent<tk2dSprite>();
			levelArrow.transform.parent = transform;
			levelArrow.GetComponent<LevelArrow>().StartBlinking();
		}
		else
		{
			canPlay = false;
			levelSprite.color = new Color(1,1,1,0.5f);

			if(levelLine != null)
			{
				levelLine.color = new Color(1,1,1,0.4f);
			}
			for(int i = 0; i < levelCircles.Count; ++i)
			{
				levelCircles[i].color = new Color(1,1,1,0.5f);
			}
			levelSprite.SetSprite("Level Lock");
		}
	}

	/// <summary>
	/// Hides or shows the circles, this node's renderer and its collider together, so a hidden node
	/// also stops receiving hits.
	/// </summary>
	public void SetActive(bool active)
	{
		for(int i = 0; i < levelCircles.Count; ++i)
		{
			levelCircles[i].gameObject.SetActive(active);
		}
		gameObject.renderer.enabled = active;
		
		//set collider status
		
		GetComponent<BoxCollider>().enabled = active;
	}
	
	public tk2dSprite[] GetCircleSprites()
	{
		return levelCircles.ToArray();
	}

	public void StartLevel()
	{
		FbDebug.Log("Start level");
		// A level starts only when all three conditions hold: the node is unlocked, the gold menu
		// is closed and the game is on the world map.
		if(canPlay && !GoldMenuOpen && GameState.GetState() == GameState.GState.WorldMap)
		{
			FbDebug.Log("Can play");
			levelManager.SetLevelStartNum(levelNum);
		}
	}
}
