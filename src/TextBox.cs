using UnityEngine;

/// <summary>
/// Shows a titled message for a number of seconds. Nothing is drawn: the message is kept here and
/// logged.
/// </summary>
public static class TextBox
{
	public static string title;
	public static string text;
	public static float shownUntil;

	public static void ShowText(string boxTitle, string boxText, bool fade, float time, int priority)
	{
		title = boxTitle;
		text = boxText;
		shownUntil = Time.time + time;
		Debug.Log(string.Format("TextBox - {0}: {1}", title, text));
	}
}
