/*
 * Scatters ground billboards over the object named "NewTerrain" at startup. Random downward rays
 * pick surface points, and each hit spawns a GroundBillboard child with one of four loaded
 * materials. CombineChildren then merges the children into combined meshes, which each get a
 * GroundBillboard component. The spawned originals are then deactivated.
 */
using UnityEngine;
using System.Collections.Generic;


public class GroundManager : MonoBehaviour 
{	
	private Material[] billboardMats = new Material[4];

	private Vector3[] meshVertices = new Vector3[4];

	private int AmountOfBillboards = 500;
	private List<GroundBillboard> billboards = new List<GroundBillboard>();

	public float waveSpeed = 1.0f;
	public float waveAmplitudeY;
	public float waveAmplitudeX = 0.001f;
	private float xMove;
	private float randomize;

	// Use this for initialization
	void Start () 
	{
		Collider terrainCollider = GameObject.Find("NewTerrain").collider;

		for(int i=0; i< billboardMats.Length; i++)
		{
			billboardMats[i] = (Material)Resources.Load(string.Format("Billboards/Billboard{0}",i));
		}

		for(int i=0; i<AmountOfBillboards; i++)
		{
			// Rays start at y=10 inside this x/z rectangle and reach 40 units, so only surface
			// between y=10 and y=-30 is hit; misses spawn nothing, so fewer than 500 billboards
			// can result.
			float x = Random.RandomRange(-18.0f,10.0f);
			float z = Random.RandomRange(-10.0f,30.0f);

			Ray ray = new Ray(new Vector3(x,10.0f,z),new Vector3(0.0f,-1.0f,0.0f));
			RaycastHit hit;

			if(terrainCollider.Raycast(ray,out hit,40.0f))
			{
				GameObject billboard = (GameObject)Instantiate(Resources.Load("GroundBillboard"));
				billboard.transform.position = new Vector3(hit.point.x,hit.point.y+0.4f,hit.point.z);
				billboard.transform.parent = gameObject.transform;
				billboard.name = "GroundBillboard";

				billboards.Add(billboard.GetComponent<GroundBillboard>());

				// Flooring a value in 0 to 3.99 gives an index 0 to 3, one per loaded material.
				int matIndex = Mathf.FloorToInt(Random.Range(0.0f,3.99f));
				billboard.GetComponent<GroundBillboard>().SetTexture(billboardMats[matIndex]);
			}
		}
	
		gameObject.AddComponent<CombineChildren>();
		gameObject.GetComponent<CombineChildren>().Combine();

		// This looks for children named "Combined mesh", so it has to run after Combine.
		AddBillboardsToCombinedMeshes();

		for(int i=0; i<billboards.Count; i++)
		{
			billboards[i].gameObject.SetActive(false);
		}
	}

	public void PlaceBillboards(float offsetY)
	{
	}

	private void AddBillboardsToCombinedMeshes()
	{
		for(int i=0; i<transform.childCount; i++)
		{
			if(transform.GetChild(i).name == "Combined mesh")
			{
				transform.GetChild(i).gameObject.AddComponent<GroundBillboard>();
			}
		}
	}
}
