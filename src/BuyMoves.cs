using UnityEngine;

/// <summary>
/// The window that offers extra moves; this object is the window.
/// </summary>
public class BuyMoves : MonoBehaviour
{
	public void OpenConfirmationWindow(bool open)
	{
		gameObject.SetActive(open);
	}
}
