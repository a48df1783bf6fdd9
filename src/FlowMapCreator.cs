using UnityEngine;

/// <summary>
/// Curve helpers for drawing the lanes.
/// </summary>
public static class FlowMapCreator
{
	/// <summary>
	/// The point at t of the quadratic Bezier curve from p0 through p1 to p2.
	/// </summary>
	public static Vector2 QuadraticBezierCurve(Vector2 p0, Vector2 p1, Vector2 p2, float t)
	{
		float a = (1 - t) * (1 - t);
		float b = 2 * (1 - t) * t;
		float c = t * t;
		return new Vector2(a * p0.x + b * p1.x + c * p2.x, a * p0.y + b * p1.y + c * p2.y);
	}
}
