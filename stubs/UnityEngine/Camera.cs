// Stand-in for UnityEngine.Camera: Camera.main and point conversions from the camera's transform and its
// perspective (vertical field of view) or orthographic projection over the whole screen. Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float Near = 0.3f;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public float aspect { get { return Screen.height > 0 ? Screen.width / (float)Screen.height : 1f; } }

		// The first enabled camera on an active scene object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.SceneObjects)
					if (go != null && go.activeInHierarchy && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		// Half the view's height and width at distance z in front of the camera.
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		// x, y in 0..1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfView(Math.Abs(c.z) < 1e-6f ? 1e-6f : c.z);
			return new Vector3(0.5f + c.x / half.x * 0.5f, 0.5f + c.y / half.y * 0.5f, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 half = HalfView(v.z);
			Vector3 c = new Vector3((v.x - 0.5f) * 2f * half.x, (v.y - 0.5f) * 2f * half.y, v.z);
			return transform.position + transform.rotation * c;
		}

		// Screen points are pixels from the lower left corner.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }

		// From the near plane, through the screen point.
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, Near));
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}
	}
}
