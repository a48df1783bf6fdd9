using UnityEngine;

/// <summary>
/// A Facebook friend who plays: the name from Facebook, the level and picture from the game server,
/// and the material made from the picture once it is shown on the map.
/// </summary>
public class FriendUser
{
	public string FacebookId;
	public string Name;
	public int CurrentLevel;
	public string PictureString;
	public Material material;
}
