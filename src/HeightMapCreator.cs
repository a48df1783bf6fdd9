/*
 * Builds a 256x256 height map texture from three quadratic Bézier lanes and writes it into the
 * terrain named "Terrain". It then adds noise, smooths it and calls TerrainToMesh.Export.
 * GetHeightMapTexture stores nine control points and runs this pipeline, and
 * CreateHeightMapTexture reruns it with the stored points and a new Y offset.
 * CreateHeightMapWithoutRiver exports a flat, smoothed terrain. The terrain field is set only in
 * ApplyToTerrain and CreateHeightMapWithoutRiver, so MakeTerrainRough and Smooth need one of those
 * to run first.
 */
using UnityEngine;

public class HeightMapCreator : MonoBehaviour {
	private TerrainToMesh terrainToMesh;
	private Texture2D heightMap;
	
	public int heightMapSize = 2;
	
	private Vector2 curvePoint = Vector2.zero;
	private Vector2 previousCurvePoint = Vector2.zero;
	private Vector2 dir = Vector2.zero;
	private Color col = new Color(1,1,1,1.0f);
	
	
	// Use this for initialization
	void Start () {
	}


	private Terrain terrain;
	private float desiredHeight;
	public Vector3[] position = new Vector3[9];
	
	private float offsetY;
	
	/// <summary>
	/// Adds a random offset between -0.9 and 1 times roughness to every cell (with 0.03, from
	/// -0.027 to 0.03) and writes the grid to the terrain. If smooth is set, it reads the grid
	/// back, smooths it twice and exports. With roughness 0 the grid is written unchanged.
	/// </summary>
	private void MakeTerrainRough(float[,] heights, float roughness, bool smooth) {
		for (int x = 0; x < terrain.terrainData.heightmapWidth; x++)
			for (int y = 0; y < terrain.terrainData.heightmapHeight; y++) {
				heights[x,y] += Random.Range(-roughness + roughness * 0.1f, roughness);
		}
		
		terrain.terrainData.SetHeights(0, 0, heights);
		
		if(smooth)
		{
			heights = terrain.terrainData.GetHeights(0, 0, terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight);
			Smooth(heights);
			Smooth(heights);
			GetComponent<TerrainToMesh>().Export(offsetY);
		}
		
	}
	
	int size = 50;
	private bool terrainLowered = false;
	private void ApplyToTerrain()
	{
		terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
		Vector3 terrainPos = terrain.transform.position;
		// The terrain goes 2.5 units below where it stood at the first call, however often this
		// runs.
		if(!terrainLowered)
			terrainPos.y -= 2.5f;
		terrainLowered = true;
		terrain.transform.position = terrainPos;
		
		float[,] heights = new float[terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight];
		
		// Each texture pixel maps to half resolution, mirrored on both axes: x=0 gives 128 and
		// x=255 gives 0. Passing pixels set height to alpha times 0.06, so the white background
		// (alpha 0.6) becomes 0.036 and lane pixels (alpha 0) become 0, carving the channel;
		// failing pixels keep 0.
		for (int x = 0; x < 256; x++)
			for (int y = 0; y < 256; y++) 
			{
				Color pixel = heightMap.GetPixel(x,y);
				if(pixel.r >=0.1f && pixel.g >= 0.05f && pixel.b > 0.05f)
				{
					int invx = (int)(((x*-1)+256)*0.5f);
					int invy = (int)(((y*-1)+256)*0.5f);
					heights[invy,invx] = (pixel.a)*0.06f;
				}
			}
		MakeTerrainRough(heights,0.03f,false);
		
		heights = terrain.terrainData.GetHeights(0, 0, terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight);
		Smooth(heights);
		Smooth(heights);
		GetComponent<TerrainToMesh>().Export(offsetY);
	}
	
	/// <summary>
	/// Makes four running-average sweeps, forward and back along x and then along y. Each blends a
	/// cell half and half with the neighbour already updated in that sweep, so a lone 1 among zeros
	/// becomes 0.5, 0.25, 0.125 along a forward pass. The result is written back to the terrain.
	/// </summary>
	private void Smooth(float[,] height) {
		
		float present = 0.5f;
		int x = 0;
		int y = 0;
		
		for (x = 1; x < terrain.terrainData.heightmapWidth; x++)
			for (y = 0; y < terrain.terrainData.heightmapHeight; y++) {
				height[x,y] = height[x-1,y] * (1-present) + height[x,y] * present;
			}
		
		for (x = terrain.terrainData.heightmapWidth - 2; x > -1; x--)
			for (y = 0; y < terrain.terrainData.heightmapHeight; y++) {
				height[x,y] = height[x+1,y] * (1-present) + height[x,y] * present;
			}
		
		for (x = 0; x < terrain.terrainData.heightmapWidth; x++)
			for (y = 1; y < terrain.terrainData.heightmapHeight; y++) {
				height[x,y] = height[x,y-1] * (1-present) + height[x,y] * present;
			}
		
		for (x = 0; x < terrain.terrainData.heightmapWidth; x++)
			for (y = terrain.terrainData.heightmapHeight - 2; y > -1; y--) {
				height[x,y] = height[x,y+1] * (1-present) + height[x,y] * present;
			}
		
		terrain.terrainData.SetHeights(0, 0, height);
	}
	
	
	

	
	
	void  CreateMap ( Vector3[] pos, bool river )
	{
		
		if (!heightMap)
				heightMap = new Texture2D (256,256, TextureFormat.ARGB32, false);
		
		for (var y=0;y< 256;y++)
			for (var x=0;x< 256;x++) {
				heightMap.SetPixel (x,y,new Color(1.0f,1.0f,1.0f,0.6f));
			}
		
		

		// Get last point of first lane
		previousCurvePoint = FlowMapCreator.QuadraticBezierCurve(pos[6],pos[7],pos[8],1.0f);
		
		// Lanes are drawn last to first, matching the seed for previousCurvePoint.
		SetPixelsForHeightmap(pos[6],pos[7],pos[8]);
		SetPixelsForHeightmap(pos[3],pos[4],pos[5]);
		SetPixelsForHeightmap(pos[0],pos[1],pos[2]);

		heightMap.Apply(false);
		Debug.Log("CREATING HEIGHTMAP");
		ApplyToTerrain();
	}
	
	/// <summary>
	/// Sets the pixels for the height map of the given lane using 3 points
	/// </summary>
	void SetPixelsForHeightmap(Vector2 p1, Vector2 p2, Vector2 p3)
	{
			// t runs from 0.995 down to 0 in steps of 0.005. The t=1 end is only used to seed
			// previousCurvePoint.
			for (var i = 199; i >= 0; i--)
			{
				
				curvePoint = FlowMapCreator.QuadraticBezierCurve(p1,p2,p3,i*0.005f);
					
				// The previous point for the first step of the second and third lanes is the t=0
				// point of the lane drawn before.
				dir = curvePoint-previousCurvePoint;
				dir.Normalize();
				dir.x+=1;
				dir.y+=1;
				dir*=0.5f;
		
				col.r = 0.5f+dir.x*0.1f;
				col.g = 0.5f-dir.y*0.1f;
				
				col.b = 0.55f;
				col.a = col.r+col.g*0.2f;
				
				// Each curve point stamps a square of side 2*heightMapSize+1, which is 5x5 at the
				// default of 2. It stores the step direction, remapped from -1..1 to 0..1, in red
				// and green, with alpha 0.
				for (var x = -heightMapSize; x < heightMapSize+1; x++)
				for (var y = -heightMapSize; y < heightMapSize+1; y++) 
				{
					Vector2 p = new Vector2(curvePoint.x+x,curvePoint.y+y);

					Color heightCol = heightMap.GetPixel((int)p.x,(int)p.y);
					heightCol.r = dir.x;
					heightCol.g = dir.y;

					heightCol.b = col.b;
					heightCol.a = 0.0f;
					
					heightMap.SetPixel ((int)p.x,(int)p.y,heightCol);

				}

				previousCurvePoint = curvePoint;
			}

		}
	
	public Texture2D GetHeightMapTexture(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Vector2 p5, Vector2 p6, Vector2 p7, Vector2 p8, Vector2 p9)
	{
		position[0] = p1;
		position[1] = p2;
		position[2] = p3;
		position[3] = p4;
		position[4] = p5;
		position[5] = p6;
		position[6] = p7;
		position[7] = p8;
		position[8] = p9;
		
		CreateMap(position,true);
		
		return heightMap;
	}
	
	/// <summary>
	/// Reuses the stored positions, so GetHeightMapTexture or the public position array must supply
	/// them first.
	/// </summary>
	public void CreateHeightMapTexture(float posOffsetY)
	{
		offsetY = posOffsetY;
		CreateMap(position,true);
	}
	
	public void CreateHeightMapWithoutRiver(float posOffsetY)
	{
		offsetY = posOffsetY;
		
		terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
		float[,] heights = new float[terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight];
		MakeTerrainRough(heights,0.0f,true);
	}
}
