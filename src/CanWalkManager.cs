using UnityEngine;

/// <summary>
/// Keeps the movement option chosen in the options panel: 1 holds the pointer to run, 0 does not.
/// </summary>
public class CanWalkManager : MonoBehaviour
{
	public int option;

	public void SetOption(int opt)
	{
		option = opt;
	}
}
