// Stand-in for the Unity player loop: the hooks a host program (example, tests) uses to run scenes,
// frames, input and the prefab/asset table, plus the object registry and message dispatch by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static float FrameTime = 1 / 60f;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static Action<string> Log = Console.WriteLine;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<GameObject> assetRoots = new List<GameObject>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly List<(string name, Object asset)> assets = new List<(string, Object)>();
		static double fixedAccum;
		internal static bool building;

		public static void Reset(string prefsFile = null)
		{
			foreach (var g in roots.Concat(assetRoots).ToArray())
				foreach (var o in Tree(g))
					o.MarkDestroyed();
			foreach (var a in assets.Select(a => a.asset).Concat(Resources.cache.Values))
				a.destroyed = true;
			roots.Clear();
			assetRoots.Clear();
			assets.Clear();
			scenes.Clear();
			Resources.cache.Clear();
			MonoBehaviour.coroutines.Clear();
			MonoBehaviour.invokes.Clear();
			Object.pendingDestroy.Clear();
			Application.Reset();
			Time.Reset();
			fixedAccum = 0;
			// Random restarts from seed 0 on every Reset, so each run draws the same numbers;
			// Unity picks a different seed on each launch.
			Random.Reseed(0);
			Input.Reset();
			PlayerPrefs.Load(prefsFile ?? Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt");
		}

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = (name, build); }

		public static void Boot(int index = 0)
		{
			Application.LoadLevel(index);
			Frame();
		}

		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			Application.Step();
			foreach (var mb in Behaviours())
				if (mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			fixedAccum += Time.deltaTime;
			// Fixed steps catch up with the time the frame adds, as in Unity, but nothing here
			// caps the steps owed, so a large FrameTime or timeScale runs every one of them in one
			// frame.
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				// Only FixedUpdate and the physics step see deltaTime equal to fixedDeltaTime, as
				// in Unity; afterwards it goes back to the fixed FrameTime scaled by timeScale,
				// where Unity measures each frame's real length.
				Time.deltaTime = FrameTime * Time.timeScale;
			}
			Broadcast("Update");
			MonoBehaviour.RunInvokes();
			MonoBehaviour.RunCoroutines(false);
			Broadcast("LateUpdate");
			MonoBehaviour.RunCoroutines(true);
			Object.RunPendingDestroys();
			Time.EndFrame();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		public static void Wait(float gameSeconds)
		{
			// runs frames until one whose Time.time is gameSeconds later has run (real time instead while paused)
			double end = Time.gameTime + gameSeconds - 1e-6, realEnd = Time.realTime + gameSeconds - 1e-6;
			for (bool last = false; !last; )
			{
				last = Time.gameTime >= end || (Time.timeScale <= 0 && Time.realTime >= realEnd);
				Frame();
			}
		}

		public static GameObject CreatePrefab(string name)
		{
			var g = new GameObject(name);
			roots.Remove(g);
			assetRoots.Add(g);
			g.assetRoot = true;
			RegisterAsset(name, g);
			return g;
		}

		public static void RegisterAsset(string name, Object asset) { assets.Add((name, asset)); }

		public static Object FindAsset(string name, Type type)
		{
			for (int i = assets.Count - 1; i >= 0; i--)
			{
				var (n, a) = assets[i];
				if (n != name || a == null)
					continue;
				if (type.IsInstanceOfType(a))
					return a;
				if (a is GameObject g && typeof(Component).IsAssignableFrom(type) && g.GetComponent(type) != null)
					return g.GetComponent(type);
				if (a is Component c && type == typeof(GameObject))
					return c.gameObject;
			}
			return null;
		}

		public static GameObject Find(string name) { return SceneObjects.FirstOrDefault(g => g.name == name); }

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				var list = new List<GameObject>();
				foreach (var r in roots.ToArray())
					Collect(r, list);
				return list;
			}
		}

		// The app leaves the foreground (or comes back): on a device it loses focus, then pauses;
		// it resumes, then regains focus.
		public static void Pause(bool paused)
		{
			if (paused)
				Broadcast("OnApplicationFocus", false, true, false);
			Broadcast("OnApplicationPause", paused, true, false);
			if (!paused)
				Broadcast("OnApplicationFocus", true, true, false);
		}

		public static void Quit() { Broadcast("OnApplicationQuit", null, false, false); }

		public static void SetTouches(params Touch[] touches) { Input.queuedTouches = touches; }

		public static void PressKey(KeyCode key) { Input.queuedKeys.Add(key); }

		public static void Fill(object target, string json) { Resources.Fill(target, json); }

		// ---- internals ----

		/// g and all its descendants, parents before children (a snapshot).
		internal static List<GameObject> Tree(GameObject g)
		{
			var list = new List<GameObject>();
			Collect(g, list);
			return list;
		}

		static void Collect(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (var c in g.transform.children)
				Collect(c.gameObject, list);
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return SceneObjects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		/// Sends a message to every started (or, when onlyStarted is false, awoken) enabled MonoBehaviour
		/// of the active scene objects.
		internal static void Broadcast(string message, object arg = null, bool hasArg = false, bool onlyStarted = true)
		{
			foreach (var mb in Behaviours())
				if (!mb.destroyed && (onlyStarted ? mb.started : mb.awoken) && mb.enabled && mb.gameObject.activeInHierarchy)
					Send(mb, message, arg, hasArg);
		}

		internal static void LoadScene(int index)
		{
			// Unity refuses a level missing from the build and keeps the current scene, but here
			// the scene is cleared before the index is looked up, so an unregistered index leaves
			// an empty scene.
			foreach (var g in roots.ToArray())
				if (!g.keep)
					Object.DestroyNow(g);
			scenes.TryGetValue(index, out var scene);
			Application.loadedLevel = index;
			Application.loadedLevelName = scene.name ?? "";
			if (scene.build == null)
				Log("No scene registered with index " + index);
			else
			{
				// Unity reads the whole scene before any Awake: the builder's components wake after it.
				building = true;
				try { scene.build(); }
				finally { building = false; }
				foreach (var g in SceneObjects)
					if (g.activeInHierarchy && !g.destroyed)
						foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
							if (!mb.destroyed)
								mb.Activate();
			}
			Broadcast("OnLevelWasLoaded", index, true, false);
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// The most-derived method of that name (any access level) with 0 or 1 parameter, the one-parameter
		/// form preferred when an argument is given.
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out var found))
				return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				var all = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToList();
				found = all.OrderBy(m => m.GetParameters().Length == (hasArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
			}
			return methods[(type, name, hasArg)] = found;
		}

		/// Calls the message on target if it has it; exceptions are logged as Unity does. Returns whether
		/// a receiver was found.
		internal static bool Send(object target, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(target.GetType(), name, hasArg);
			if (m == null)
				return false;
			Call(target, m, arg);
			return true;
		}

		internal static object Call(object target, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
				arg = Activator.CreateInstance(ps[0].ParameterType);
			try
			{
				return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
			}
			catch (Exception e)
			{
				LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return null;
			}
		}

		internal static void LogException(Exception e) { Log("Exception: " + e); }
	}
}
