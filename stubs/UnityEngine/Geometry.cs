// Stand-ins for UnityEngine.Rect, Bounds (axis-aligned box), Ray, RaycastHit and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float w, float h) { this.x = x; this.y = y; width = w; height = h; }
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }

		public Bounds(Vector3 c, Vector3 s) { center = c; extents = s * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		void SetMinMax(Vector3 lo, Vector3 hi) { extents = (hi - lo) * 0.5f; center = lo + extents; }

		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

		internal void Encapsulate(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			SetMinMax(new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z)),
				new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z)));
		}

		internal float SqrDistance(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			Vector3 c = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
			return (p - c).sqrMagnitude;
		}

		// World box around a local box (centre c, size s) of a transform: the eight corners, moved to world space.
		internal static Bounds Around(Transform t, Vector3 c, Vector3 s)
		{
			Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}

		// Distance along the ray to where it enters the box, with the face normal; false if it misses or starts inside.
		internal bool Enter(Ray r, out float dist, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			normal = Vector3.zero;
			Vector3 lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? r.origin.x : i == 1 ? r.origin.y : r.origin.z, d = i == 0 ? r.direction.x : i == 1 ? r.direction.y : r.direction.z;
				float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < l || o > h) { dist = 0f; return false; }
					continue;
				}
				float t1 = (l - o) / d, t2 = (h - o) / d;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
			}
			dist = tmin;
			if (axis < 0 || tmin > tmax || tmin < 0f) return false;
			float sign = (axis == 0 ? r.direction.x : axis == 1 ? r.direction.y : r.direction.z) > 0f ? -1f : 1f;
			normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			return true;
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the layers the game's project names (its tag manager: cars on
		// Player 10, the ground on 12, where explosions look for it); any other name gets the next
		// free user layer the first time it is asked for.
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Player", 10 }, { "Ground", 12 } };

		public int value { get; set; }

		public static implicit operator LayerMask(int i) { return new LayerMask { value = i }; }
		public static implicit operator int(LayerMask m) { return m.value; }

		public static int NameToLayer(string n)
		{
			int l;
			if (string.IsNullOrEmpty(n)) return -1;
			if (!layers.TryGetValue(n, out l))
			{
				for (l = 8; layers.ContainsValue(l); l++) ;
				if (l > 31) return -1;
				layers[n] = l;
			}
			return l;
		}
	}
}
