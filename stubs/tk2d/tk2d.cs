// Stand-in for 2D Toolkit (tk2d sprites and text meshes): plain properties, nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	public string spriteName { get; private set; }

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; } = "";
	public Color color { get; set; } = Color.white;
	public bool inlineStyling { get; set; }

	// Builds the text's mesh in tk2d; there is no mesh to build here.
	public void Commit() { }
}
