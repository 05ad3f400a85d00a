// Stand-in for UnityEngine.Resources: Load reads Resources/<path>.json beside the running assembly into a
// ScriptableObject, filling its serialized fields by reflection: nested classes, arrays and lists, enums by
// name, Color/Vector objects, and asset references by name through the prefab table (a blank placeholder else).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue(path, out var cached) && cached != null)
				return type.IsInstanceOfType(cached) ? cached : null;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
				return null;
			using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				var root = doc.RootElement;
				var t = type;
				if (root.TryGetProperty("$type", out var tn))
					t = FindType(tn.GetString()) ?? type;
				// Only ScriptableObjects can be loaded here, so asking for a prefab, texture or
				// other asset gives null with an error, where Unity would load it.
				if (!type.IsAssignableFrom(t) || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract)
				{
					Debug.LogError("Resources.Load(\"" + path + "\"): no ScriptableObject type of " + type.Name + " named in the file");
					return null;
				}
				var so = (ScriptableObject)Activator.CreateInstance(t, true);
				so.name = Path.GetFileName(path);
				cache[path] = so;
				FillObject(so, root);
				EngineHost.Send(so, "OnEnable");
				return so;
			}
		}

		internal static void Fill(object target, string json)
		{
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				FillObject(target, doc.RootElement);
		}

		static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
					.FirstOrDefault(t => t.Name == name);
		}

		/// Sets the target's serialized fields (public ones and [SerializeField] ones, base classes too; for
		/// the engine's own structs also public properties) from the json object's keys.
		static void FillObject(object target, JsonElement json)
		{
			if (json.ValueKind != JsonValueKind.Object)
				return;
			var type = target.GetType();
			bool engine = type.Assembly == typeof(Object).Assembly;
			foreach (var p in json.EnumerateObject())
			{
				if (p.Name == "$type")
					continue;
				var f = Members(type).FirstOrDefault(m => m.Name == p.Name);
				if (f is FieldInfo fi && (fi.IsPublic || engine || fi.IsDefined(typeof(SerializeField), true)) && !fi.IsNotSerialized)
					fi.SetValue(target, Read(p.Value, fi.FieldType, fi.GetValue(target)));
				else if (f is PropertyInfo pi && engine && pi.CanWrite)
					pi.SetValue(target, Read(p.Value, pi.PropertyType, pi.GetValue(target)));
			}
		}

		static IEnumerable<MemberInfo> Members(Type type)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0)))
					yield return m;
		}

		static object Read(JsonElement e, Type t, object current)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal))
				return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
				return e.ValueKind == JsonValueKind.String ? Reference(e.GetString(), t) : null;
			if (t.IsArray)
			{
				var items = e.EnumerateArray().Select(x => Read(x, t.GetElementType(), null)).ToArray();
				var arr = Array.CreateInstance(t.GetElementType(), items.Length);
				Array.Copy(items, arr, items.Length);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in e.EnumerateArray())
					list.Add(Read(x, t.GetGenericArguments()[0], null));
				return list;
			}
			if (t == typeof(AnimationCurve))
				return Curve(e.ValueKind == JsonValueKind.Object && e.TryGetProperty("keys", out var keys) ? keys : e);
			var obj = current ?? Activator.CreateInstance(t, true);
			if (t == typeof(Color) && e.ValueKind == JsonValueKind.Object && !e.TryGetProperty("a", out _))
				obj = new Color(0, 0, 0, 1);
			FillObject(obj, e);
			return obj;
		}

		static AnimationCurve Curve(JsonElement keys)
		{
			return new AnimationCurve(keys.EnumerateArray().Select(k => new Keyframe(k.GetProperty("time").GetSingle(), k.GetProperty("value").GetSingle())).ToArray());
		}

		/// A reference to an asset by name: the host's asset table, a Resources path for a ScriptableObject,
		/// else a blank placeholder of that name (registered, so the same name gives the same asset).
		static Object Reference(string name, Type t)
		{
			var found = EngineHost.FindAsset(name, t);
			if (found == null && typeof(ScriptableObject).IsAssignableFrom(t))
				found = Load(name, t);
			if (found != null)
				return found;
			if (t == typeof(GameObject) || t == typeof(Object))
				return EngineHost.CreatePrefab(name);
			if (t == typeof(Transform))
				return EngineHost.CreatePrefab(name).transform;
			if (t.IsAbstract)
			{
				Debug.LogWarning("No asset named '" + name + "' of type " + t.Name);
				return null;
			}
			if (typeof(Component).IsAssignableFrom(t))
				return EngineHost.CreatePrefab(name).AddComponent(t);
			var asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
			asset.name = name;
			EngineHost.RegisterAsset(name, asset);
			return asset;
		}
	}
}
