using UnityEngine;

/// <summary>
/// One billboard on the ground; GroundManager gives it its material.
/// </summary>
public class GroundBillboard : MonoBehaviour
{
	public void SetTexture(Material mat)
	{
		renderer.material = mat;
	}
}
