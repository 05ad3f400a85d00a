// Stand-in for UnityEngine.Input (touches and keys the host sets for the next frame; no mouse) with Touch,
// TouchPhase and the KeyCode members the game uses.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, A = 97, D = 100, F = 102, Q = 113, S = 115, W = 119, Escape = 27, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] queuedTouches = new Touch[0];
		internal static HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		/// <summary>
		/// Reads the same set as GetKeyDown, so a key counts only in the frame it was queued;
		/// Unity's GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// True in the frame after a down frame, even if the key is queued again, unlike Unity's
		/// release frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }

		internal static void BeginFrame()
		{
			touches = queuedTouches;
			queuedTouches = new Touch[0];
			up = down;
			down = queuedKeys;
			queuedKeys = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			queuedTouches = touches = new Touch[0];
			queuedKeys.Clear();
			down.Clear();
			up.Clear();
		}
	}
}
