// Stand-in for the Unity engine (UnityEngine): built-in components (Camera, colliders, renderers, mesh, light, audio, particles, terrain) and assets (Material, Shader, textures, Mesh, AudioClip, TerrainData).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;

namespace UnityEngine
{
	// Orthographic: the view is orthographicSize high each side of the centre and aspect times that wide.
	public class Camera : Behaviour
	{
		// Only the orthographic projection is modelled, whatever this says.
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { return pixelRect.width / pixelRect.height; } }

		// The first active, enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.comps)
					if (c is Camera k && k.enabled && k.go.tag == "MainCamera" && k.go.activeInHierarchy) return k;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			Transform t = transform;
			float dx = ((position.x - r.x) / r.width * 2 - 1) * orthographicSize * aspect;
			float dy = ((position.y - r.y) / r.height * 2 - 1) * orthographicSize;
			return new Ray(t.position + t.right * dx + t.up * dy, t.forward);
		}

		// z is the distance along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			Transform t = transform;
			Vector3 d = position - t.position;
			return new Vector3(r.x + (Vector3.Dot(d, t.right) / (orthographicSize * aspect) + 1) / 2 * r.width,
				r.y + (Vector3.Dot(d, t.up) / orthographicSize + 1) / 2 * r.height, Vector3.Dot(d, t.forward));
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// A disabled collider, or one on an inactive object, is hit by nothing; a ray starting inside misses.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !go.activeInHierarchy || !Hit(ray, out float t) || t > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(t), collider = this };
			return true;
		}

		internal virtual bool Hit(Ray ray, out float t) { t = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The ray in the collider's local space against the box, slab by slab; t stays the world distance.
		internal override bool Hit(Ray ray, out float t)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, cs = { center.x, center.y, center.z }, ss = { size.x, size.y, size.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				float lo = cs[i] - ss[i] / 2, hi = cs[i] + ss[i] / 2;
				if (ds[i] == 0) { if (os[i] < lo || os[i] > hi) return false; continue; }
				float a = (lo - os[i]) / ds[i], b = (hi - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			t = near;
			return near <= far && near >= 0;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class AudioSource : Behaviour
	{
		// Every clip PlayOneShot was given, in order.
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public class AudioClip : Object { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		// No particles exist to advance.
		public void Simulate(float deltaTime) { }
	}

	public class Terrain : MonoBehaviour
	{
		public TerrainData terrainData { get; set; }
	}

	// Heights (0..1) indexed [y, x] as in Unity; heightmapResolution sets the sample count a side.
	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];
		public int heightmapResolution { get { return heights.GetLength(0); } set { heights = new float[value, value]; } }
		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }
		public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] h = new float[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) h[y, x] = heights[yBase + y, xBase + x];
			return h;
		}

		public void SetHeights(int xBase, int yBase, float[,] h)
		{
			for (int y = 0; y < h.GetLength(0); y++)
				for (int x = 0; x < h.GetLength(1); x++) heights[yBase + y, xBase + x] = Mathf.Clamp01(h[y, x]);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

		// Out-of-range coordinates wrap around (repeat mode).
		int Index(int x, int y) { return (x % width + width) % width + (y % height + height) % height * width; }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }

		// Uploads to the graphics card in Unity; there is none here.
		public void Apply(bool updateMipmaps = true) { }

		// Only a PNG's size is read (from its IHDR header); the pixels are not decoded.
		public bool LoadImage(byte[] data)
		{
			byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(png)) return false;
			Resize(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)));
			return true;
		}
	}
}
