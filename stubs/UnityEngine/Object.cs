// Stand-in for UnityEngine.Object: names, "destroyed equals null", Destroy (end of frame or timed),
// DestroyImmediate, DontDestroyOnLoad and Instantiate (deep clone of a GameObject tree with re-pointed references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
				pendingDestroy.Add((obj, Time.gameTime + t));
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		/// <summary>
		/// Destroys assets too, while Unity's DestroyImmediate refuses an asset unless
		/// allowDestroyingAssets is true and logs an error.
		/// </summary>
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			// A child's call marks its root here, while Unity applies DontDestroyOnLoad only to
			// root objects and warns for others.
			var g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null)
				g.transform.root.gameObject.keep = true;
		}

		internal static void RunPendingDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = pendingDestroy.Where(p => p.due <= Time.gameTime + 1e-6).ToList();
				if (due.Count == 0)
					return;
				pendingDestroy.RemoveAll(due.Contains);
				foreach (var p in due)
					DestroyNow(p.obj);
			}
		}

		/// <summary>
		/// Objects that are neither GameObjects nor Components, ScriptableObjects among them, are
		/// only marked destroyed here, while Unity sends a ScriptableObject OnDisable and
		/// OnDestroy.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject g)
			{
				var tree = EngineHost.Tree(g).ToList();
				bool scene = !g.IsAsset;
				if (scene && g.activeInHierarchy)
					GameObject.ActivationChanged(g, false);
				if (scene)
					foreach (var mb in tree.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
						if (mb.awoken)
							EngineHost.Send(mb, "OnDestroy");
				g.transform.Detach();
				EngineHost.roots.Remove(g);
				EngineHost.assetRoots.Remove(g);
				foreach (var o in tree)
					o.MarkDestroyed();
			}
			else if (obj is Transform)
				EngineHost.Log("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				var mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !c.gameObject.IsAsset)
				{
					mb.Deactivate();
					EngineHost.Send(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
				obj.destroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is Component c)
				return (T)(Object)CloneTree(c.gameObject, null, null)[c];
			if (original is GameObject g)
				return (T)(Object)CloneTree(g, null, null)[g];
			// The copy shares arrays, lists and nested objects with the original, while Unity's
			// Instantiate of a ScriptableObject copies its serialized data deeply.
			var copy = (T)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject)
				EngineHost.Send(copy, "OnEnable");
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var g = original as GameObject ?? (original as Component)?.gameObject;
			if (g == null)
				return Instantiate(original);
			return CloneTree(g, position, rotation)[original];
		}

		/// Clones a GameObject tree (new GameObjects, MemberwiseClone'd components), re-points every field
		/// that refers into the tree to the clone, then runs Awake/OnEnable on the active clones.
		static Dictionary<Object, Object> CloneTree(GameObject original, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			var clone = CloneObjects(original, map);
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = position ?? original.transform.position;
			clone.transform.localRotation = rotation ?? original.transform.rotation;
			// Every instance field is carried over here, private and [NonSerialized] ones too,
			// while Unity's Instantiate copies only serialized fields and leaves the rest at their
			// initial values.
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (var f in Fields(pair.Value.GetType()))
						f.SetValue(pair.Value, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : CopyValue(f.GetValue(pair.Value), map, 0));
			foreach (var g in EngineHost.Tree(clone).ToList())
				if (g.activeInHierarchy && !g.destroyed)
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
						mb.Activate();
			return map;
		}

		static GameObject CloneObjects(GameObject o, Dictionary<Object, Object> map)
		{
			var g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
			g.activeSelf_ = o.activeSelf;
			map[o] = g;
			map[o.transform] = g.transform;
			g.transform.localScale = o.transform.localScale;
			foreach (var c in o.components)
				if (!(c is Transform))
				{
					var copy = (Component)c.MemberwiseClone();
					copy.ResetClone(g);
					g.components.Add(copy);
					map[c] = copy;
				}
			foreach (var child in o.transform.children)
			{
				var cg = CloneObjects(child.gameObject, map);
				cg.transform.SetParentRaw(g.transform);
				cg.transform.localPosition = child.localPosition;
				cg.transform.localRotation = child.localRotation;
			}
			return g;
		}

		/// Instance fields of the component's own classes (not of the engine's Component/Behaviour/MonoBehaviour bases).
		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					yield return f;
		}

		/// Unity's serializer leaves no serialized array, list or [Serializable] class of the game's
		/// null on a new behaviour: its null ones get an empty array or list or a new instance.
		internal static object FillSerialized(object target, IEnumerable<FieldInfo> fields, int depth = 0)
		{
			foreach (var f in fields)
			{
				var t = f.FieldType;
				// A public field marked [NonSerialized] is filled here too, though Unity's
				// serializer skips it and leaves it null.
				if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || depth > 8 || f.GetValue(target) != null)
					continue;
				if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly)
				{
					var value = Activator.CreateInstance(t, true);
					FillSerialized(value, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), depth + 1);
					f.SetValue(target, value);
				}
			}
			return target;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out var m) ? m : v;
			var t = v.GetType();
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v)
					list.Add(CopyValue(e, map, depth + 1));
				return list;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || !t.IsSerializable || t.Assembly == typeof(object).Assembly || t.Assembly == typeof(Object).Assembly)
				return v;
			// a [Serializable] class or struct of the game's: copied field by field, as Unity's serializer does
			var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (var f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(clone, CopyValue(f.GetValue(clone), map, depth + 1));
			return clone;
		}
	}
}
