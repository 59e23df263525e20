// Stand-in for the Unity engine: cameras with their projections, renderers and their visibility, materials, textures, meshes and lights (nothing is drawn), for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		/// <summary>Normalized viewport rect.</summary>
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get { return Engine.Live<Camera>().Where(c => c.enabled && c.gameObject.tag == "MainCamera").OrderBy(c => c.depth).FirstOrDefault(); }
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { return pixelRect.height == 0 ? 1 : pixelRect.width / pixelRect.height; } }

		float HalfHeight(float distance) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * distance; }

		/// <summary>Screen pixels (bottom-left origin) and, in z, the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if(Mathf.Abs(h) < 1e-9f)
				h = 1e-9f;
			return new Vector3(0.5f + local.x / (h * aspect) / 2, 0.5f + local.y / h / 2, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * local;
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if(orthographic)
				return new Ray(near, transform.forward);
			return new Ray(near, near - transform.position);
		}

		/// <summary>Whether any part of the bounds lies inside the view.</summary>
		internal bool Sees(Bounds b)
		{
			float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue, maxZ = float.MinValue;
			for(int i = 0; i < 8; i++)
			{
				Vector3 corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 local = Quaternion.Inverse(transform.rotation) * (corner - transform.position);
				maxZ = Mathf.Max(maxZ, local.z);
				if(local.z <= 1e-4f && !orthographic)
					continue;
				Vector3 v = WorldToViewportPoint(corner);
				minX = Mathf.Min(minX, v.x); maxX = Mathf.Max(maxX, v.x);
				minY = Mathf.Min(minY, v.y); maxY = Mathf.Max(maxY, v.y);
			}
			// No far plane is applied, so bounds at any distance ahead count as seen, unlike
			// Unity, which culls beyond the camera's far clip plane.
			return maxZ > nearClipPlane && maxX >= 0 && minX <= 1 && maxY >= 0 && minY <= 1;
		}
	}

	public class Renderer : Component
	{
		bool enabledValue = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool instanced;
		[NonSerialized] bool visible;
		[NonSerialized] bool seen;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; instanced = false; }
		}
		/// <summary>The renderer's own copies of its materials, made on first use as in Unity.</summary>
		public Material[] materials
		{
			get
			{
				if(!instanced)
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
					instanced = true;
				}
				return sharedMaterials.ToArray();
			}
			set { sharedMaterials = value.ToArray(); instanced = true; }
		}
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterials = new[] { value }; instanced = true; }
		}
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter == null ? null : filter.sharedMesh;
				Matrix4x4 m = transform.localToWorldMatrix;
				if(mesh == null || mesh.vertices.Length == 0)
					return new Bounds(transform.position, Vector3.Scale(Vector3.one, transform.lossyScale));
				Bounds b = new Bounds(m.MultiplyPoint3x4(mesh.vertices[0]), Vector3.zero);
				foreach(Vector3 v in mesh.vertices)
					b.Encapsulate(m.MultiplyPoint3x4(v));
				return b;
			}
		}

		/// <summary>Sends OnBecameVisible / OnBecameInvisible when a renderer enters or leaves the main camera's view.</summary>
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach(Renderer r in Engine.Live<Renderer>())
			{
				// Only the main camera is checked here, whereas Unity sends OnBecameVisible when
				// any camera sees the renderer.
				bool now = r.enabled && cam != null && cam.Sees(r.bounds);
				if(now == r.visible)
					continue;
				r.visible = now;
				if(now)
					r.seen = true;
				if(now || r.seen)
					Engine.SendToObject(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool instanced;
		public Mesh mesh
		{
			get
			{
				if(!instanced && sharedMesh != null)
				{
					sharedMesh = (Mesh)Instantiate(sharedMesh);
					instanced = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; instanced = true; }
		}
	}

	public class Shader : Object
	{
		/// <summary>The properties of a shader: a bumped one adds a normal map to the colour and main texture that every built-in one has.</summary>
		internal string[] properties;

		public static Shader Find(string name)
		{
			// A new shader is returned for any name, never null, whereas Unity's Shader.Find gives
			// null for a shader name it does not know.
			string[] properties = name.Contains("Bumped") ? new[] { "_Color", "_MainTex", "_BumpMap" } : new[] { "_Color", "_MainTex" };
			return new Shader { name = name, properties = properties };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetColor(string property, Color c) { colors[property] = c; }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		/// <summary>True for the shader's properties and those set on the material.</summary>
		public bool HasProperty(string property)
		{
			// Values set on the material count here even when the shader lacks that property,
			// whereas Unity's HasProperty looks only at the shader.
			return (shader != null && Array.IndexOf(shader.properties, property) >= 0) || colors.ContainsKey(property) || textures.ContainsKey(property);
		}
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public Texture GetTexture(string property) { Texture t; return textures.TryGetValue(property, out t) ? t : null; }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
		public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		static Texture2D white;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
		public static Texture2D whiteTexture
		{
			get
			{
				if(white == null)
				{
					white = new Texture2D(4, 4) { name = "white" };
					white.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray());
				}
				return white;
			}
		}
		Color[] Pixels { get { if(pixels == null) pixels = new Color[width * height]; return pixels; } }
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
	}

	/// <summary>A movie of a given duration: it reports playing until its time has run out (real time, as a video plays).</summary>
	public class MovieTexture : Texture
	{
		float startedAt = -1;
		public float duration { get; private set; }
		public AudioClip audioClip { get; private set; }
		public bool loop;

		public MovieTexture(string name, float duration, AudioClip audioClip)
		{
			this.name = name;
			this.duration = duration;
			this.audioClip = audioClip;
			// The size is fixed here whatever the movie, whereas Unity reports the movie's own
			// dimensions.
			width = 960;
			height = 540;
		}
		float played { get { return startedAt < 0 ? 0 : Time.realtimeSinceStartup - startedAt; } }
		public bool isPlaying { get { return startedAt >= 0 && (loop || played < duration); } }
		public void Play() { if(startedAt < 0) startedAt = Time.realtimeSinceStartup; }
		public void Stop() { startedAt = -1; }
	}

	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		List<int[]> submeshes = new List<int[]> { new int[0] };
		public Bounds bounds;

		public Vector3[] vertices { get { return vertexArray.ToArray(); } set { vertexArray = value.ToArray(); RecalculateBounds(); } }
		public Vector3[] normals { get { return normalArray.ToArray(); } set { normalArray = value.ToArray(); } }
		public Vector2[] uv { get { return uvArray.ToArray(); } set { uvArray = value.ToArray(); } }
		public int[] triangles
		{
			get { return submeshes.SelectMany(s => s).ToArray(); }
			set { submeshes = new List<int[]> { value.ToArray() }; }
		}
		public int subMeshCount
		{
			get { return submeshes.Count; }
			set { while(submeshes.Count < value) submeshes.Add(new int[0]); if(submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value); }
		}
		public int[] GetTriangles(int submesh) { return submeshes[submesh].ToArray(); }
		public void RecalculateBounds()
		{
			bounds = new Bounds(vertexArray.Length > 0 ? vertexArray[0] : Vector3.zero, Vector3.zero);
			foreach(Vector3 v in vertexArray)
				bounds.Encapsulate(v);
		}
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1;
		public float range = 10;
		public float spotAngle = 30;
	}
}
