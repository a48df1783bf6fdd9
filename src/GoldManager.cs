using UnityEngine;

/// <summary>
/// Keeps the player's gold as "GoldAmountChanged" announces it.
/// </summary>
public class GoldManager : MonoBehaviour
{
	public int gold;

	void OnEnable()
	{
		Messenger<int>.AddListener("GoldAmountChanged", GoldAmountChanged);
	}

	void OnDisable()
	{
		Messenger<int>.RemoveListener("GoldAmountChanged", GoldAmountChanged);
	}

	void GoldAmountChanged(int amount)
	{
		gold = amount;
	}
}
