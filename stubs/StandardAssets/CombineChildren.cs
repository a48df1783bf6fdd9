// Stand-in for Unity Standard Assets' CombineChildren: merges the children's meshes into one child mesh.
using System.Collections.Generic;
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
	// Every descendant's MeshFilter mesh, moved into this object's space, goes into a new child "Combined mesh"
	// drawn with the first one's material.
	public void Combine()
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		Material material = null;
		Collect(transform, vertices, triangles, ref material);

		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		GameObject combined = new GameObject("Combined mesh");
		combined.transform.parent = transform;
		combined.transform.localPosition = Vector3.zero;
		combined.transform.localRotation = Quaternion.identity;
		combined.transform.localScale = Vector3.one;
		combined.AddComponent<MeshFilter>().mesh = mesh;
		combined.AddComponent<MeshRenderer>().material = material;
	}

	void Collect(Transform parent, List<Vector3> vertices, List<int> triangles, ref Material material)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			MeshFilter filter = child.GetComponent<MeshFilter>();
			if (filter != null && filter.mesh != null)
			{
				int offset = vertices.Count;
				foreach (Vector3 v in filter.mesh.vertices) vertices.Add(transform.InverseTransformPoint(child.TransformPoint(v)));
				foreach (int t in filter.mesh.triangles) triangles.Add(offset + t);
				Renderer r = child.GetComponent<Renderer>();
				if (material == null && r != null) material = r.material;
			}
			Collect(child, vertices, triangles, ref material);
		}
	}
}
