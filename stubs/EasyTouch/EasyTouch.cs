// Stand-in for EasyTouch (touch gesture events): a host's Tap raises the events a real tap would.
using UnityEngine;

public class Gesture
{
	public Vector2 position;
}

public static class EasyTouch
{
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event SimpleTapHandler On_SimpleTap;
	public static event TouchUpHandler On_TouchUp;

	// Host call: the pointer goes to the point, then touch start, down, simple tap and up.
	public static void Tap(Vector2 screenPoint)
	{
		Host.SetPointer(new Vector3(screenPoint.x, screenPoint.y, 0f));
		Gesture g = new Gesture { position = screenPoint };
		if (On_TouchStart != null) On_TouchStart(g);
		if (On_TouchDown != null) On_TouchDown(g);
		if (On_SimpleTap != null) On_SimpleTap(g);
		if (On_TouchUp != null) On_TouchUp(g);
	}
}
