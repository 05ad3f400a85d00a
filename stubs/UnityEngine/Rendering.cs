// Stand-ins for Unity's rendering types (Renderer, LineRenderer, Material, Texture, Texture2D, Cubemap, Mesh,
// MeshFilter, Light, LensFlare, OcclusionPortal, GUIText, ParticleSystem, Gizmos, StaticBatchingUtility):
// they keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool own;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { mats = new[] { value }; own = false; }
		}

		// As in Unity, the first read makes this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (!own) mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
				own = true;
				return (Material[])mats.Clone();
			}
			set { mats = (Material[])value.Clone(); own = true; }
		}

		public Material material
		{
			get
			{
				if (mats.Length == 0) { mats = new[] { new Material() }; own = true; }
				return materials[0];
			}
			set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; }
		}

		// A unit box around the transform.
		public Bounds bounds { get { return Bounds.Around(transform, Vector3.zero, Vector3.one); } }

		// Whether an enabled camera on an active object has the centre of the bounds in view.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				foreach (GameObject go in EngineHost.SceneObjects)
					if (go != null && go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
						{
							Vector3 v = c.enabled ? c.WorldToViewportPoint(bounds.center) : new Vector3(-1f, -1f, -1f);
							if (v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
						}
				return false;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth = 1f, endWidth = 1f;

		public bool useWorldSpace { get; set; } = true;

		public void SetVertexCount(int c) { Array.Resize(ref positions, Math.Max(0, c)); }

		public void SetPosition(int i, Vector3 p) { if (i >= 0 && i < positions.Length) positions[i] = p; }

		public void SetWidth(float s, float e) { startWidth = s; endWidth = e; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Material() { }

		public Material(Material m)
		{
			name = m.name;
			colors = new Dictionary<string, Color>(m.colors);
			floats = new Dictionary<string, float>(m.floats);
			textures = new Dictionary<string, Texture>(m.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { Texture t; textures.TryGetValue("_MainTex", out t); return t; } set { SetTexture("_MainTex", value); } }

		// An unset colour reads white and an unset float 0.
		public Color GetColor(string n) { Color c; return colors.TryGetValue(n, out c) ? c : Color.white; }
		public void SetColor(string n, Color c) { colors[n] = c; }
		public float GetFloat(string n) { float f; floats.TryGetValue(n, out f); return f; }
		public void SetFloat(string n, float f) { floats[n] = f; }
		public void SetInt(string n, int v) { floats[n] = v; }
		public void SetTexture(string n, Texture t) { textures[n] = t; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		byte[] data;

		internal Texture2D() { }
		/// <summary>
		/// The size, format and mipmap flag are all ignored, while Unity would create a texture of
		/// that size and format.
		/// </summary>
		public Texture2D(int w, int h, TextureFormat f, bool mip) { }

		// Keeps the image bytes; EncodeToPNG gives them back (empty if none were loaded).
		public bool LoadImage(byte[] d) { data = d; return d != null && d.Length > 0; }
		/// <summary>
		/// Unity encodes the texture's pixels as PNG; this hands back a copy of whatever bytes
		/// LoadImage kept, and LoadImage accepts any non-empty bytes as an image.
		/// </summary>
		public byte[] EncodeToPNG() { return data != null ? (byte[])data.Clone() : new byte[0]; }
	}

	public class Cubemap : Texture { }

	public class Mesh : Object
	{
		/// <summary>
		/// Unity's new empty mesh has zero-size bounds, but here it starts as a unit box.
		/// </summary>
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		Mesh m;

		/// <summary>
		/// Here mesh and sharedMesh are the same object, unlike Unity, where reading mesh gives the
		/// filter its own copy of the shared mesh.
		/// </summary>
		public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
		public Mesh sharedMesh { get { return mesh; } set { m = value; } }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	public class OcclusionPortal : Component
	{
		public bool open { get; set; } = true;
	}

	public class GUIText : Behaviour
	{
		Material m;

		public string text { get; set; }
		public int fontSize { get; set; }
		public Vector2 pixelOffset { get; set; }
		public Material material { get { return m ?? (m = new Material()); } set { m = value; } }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Only Play and Stop change this, so the system never stops on its own when its duration
		/// ends, as a non-looping Unity system does.
		/// </summary>
		public bool isPlaying { get; private set; }
		public float duration { get; internal set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;

		// withChildren also plays (stops) the systems below this one.
		public void Play(bool withChildren = true) { Set(true, withChildren); }
		public void Stop(bool withChildren = true) { Set(false, withChildren); }

		void Set(bool on, bool withChildren)
		{
			isPlaying = on;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
					p.isPlaying = on;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// These draw calls do nothing, where Unity draws in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Does nothing; Unity would combine the objects' meshes for static batching.
		/// </summary>
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}
}
