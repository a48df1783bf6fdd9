using UnityEngine;

/// <summary>
/// The playable characters, numbered as OfflineAssetBundles.GetCharacter takes them.
/// </summary>
public enum Characters
{
	Lily,
	Cow
}

/// <summary>
/// Keeps which characters are owned and which one plays, and brings the chosen one into a level.
/// The character prefabs come from the OfflineAssetBundles on the same object.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	bool[] ownedCharacters = new bool[2];
	int currentCharacter;

	public void SetCharacterOwned(Characters character, bool owned)
	{
		ownedCharacters[(int)character] = owned;
	}

	public void SetCurrentCharacter(int num)
	{
		currentCharacter = num;
	}

	/// <summary>
	/// Makes the current character and hands it out with "PlayerLoaded", where StartTile places it.
	/// </summary>
	public void StartLevel()
	{
		GameObject character = (GameObject)Instantiate(GetComponent<OfflineAssetBundles>().GetCharacter(currentCharacter));
		Messenger<GameObject>.Broadcast("PlayerLoaded", character);
	}
}
