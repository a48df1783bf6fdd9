using UnityEngine;

/// <summary>
/// Copies the terrain's surface into a mesh on this object.
/// </summary>
public class TerrainToMesh : MonoBehaviour
{
	/// <summary>
	/// One vertex per height sample, spread over the terrain's size and lowered by offsetY, two
	/// triangles per cell.
	/// </summary>
	public void Export(float offsetY)
	{
		TerrainData data = GameObject.Find("Terrain").GetComponent<Terrain>().terrainData;
		int w = data.heightmapWidth;
		int h = data.heightmapHeight;
		float[,] heights = data.GetHeights(0, 0, w, h);
		Vector3 size = data.size;

		Vector3[] vertices = new Vector3[w * h];
		for(int z = 0; z < h; z++)
			for(int x = 0; x < w; x++)
				vertices[z * w + x] = new Vector3(x * size.x / (w - 1), heights[z, x] * size.y - offsetY, z * size.z / (h - 1));

		int[] triangles = new int[(w - 1) * (h - 1) * 6];
		int t = 0;
		for(int z = 0; z < h - 1; z++)
			for(int x = 0; x < w - 1; x++)
			{
				int i = z * w + x;
				triangles[t++] = i;
				triangles[t++] = i + w;
				triangles[t++] = i + 1;
				triangles[t++] = i + 1;
				triangles[t++] = i + w;
				triangles[t++] = i + w + 1;
			}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;

		MeshFilter filter = GetComponent<MeshFilter>();
		if(filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		filter.mesh = mesh;
	}
}
