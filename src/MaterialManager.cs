using UnityEngine;

/// <summary>
/// Materials shared by the level's tiles; blank placeholders here.
/// </summary>
public static class MaterialManager
{
	public static Material fallingTile = new Material(Shader.Find("Diffuse"));
	public static Material endGateMaterial = new Material(Shader.Find("Diffuse"));
}
