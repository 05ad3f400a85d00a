// Stand-in for UnityEngine.GameObject (components, activation with OnEnable/OnDisable down the hierarchy,
// Find by name or tag, SendMessage by reflection) and SendMessageOptions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true, assetRoot, keep;
		readonly Transform transform_;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform_ = new Transform();
			transform_.go = this;
			components.Add(transform_);
			EngineHost.roots.Add(this);
		}

		public Transform transform { get { return transform_; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity rejects a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy { get { return activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); } }
		internal bool IsAsset { get { return transform_.root.gameObject.assetRoot; } }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			// [RequireComponent]: the required components are added first, as Unity does.
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour)
				Object.FillSerialized(c, Object.Fields(type));
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !IsAsset && activeInHierarchy)
				mb.Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		internal Component GetComponentInChildren(Type type) { return Below(false).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Below(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray(); }

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		internal T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform_; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.components.OfType<T>());
			return list.ToArray();
		}

		IEnumerable<GameObject> Below(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return Enumerable.Empty<GameObject>();
			return EngineHost.Tree(this).Where(g => includeInactive || g.activeInHierarchy);
		}

		public void SetActive(bool value)
		{
			if (activeSelf_ == value)
				return;
			bool before = activeInHierarchy;
			activeSelf_ = value;
			if (!IsAsset && before != activeInHierarchy)
				ActivationChanged(this, value);
		}

		/// Runs Awake/OnEnable (on) or OnDisable (off) on the behaviours of g and of its children that follow it.
		internal static void ActivationChanged(GameObject g, bool on)
		{
			foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed)
				{
					if (on)
						mb.Activate();
					else
						mb.Deactivate();
				}
			foreach (var child in g.transform_.children.ToList())
				if (child.gameObject.activeSelf_)
					ActivationChanged(child.gameObject, on);
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (var c in components)
				c.destroyed = true;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var path = name.TrimStart('/');
				int i = path.IndexOf('/');
				return EngineHost.roots.Where(r => r.name == path.Substring(0, i) && r.activeInHierarchy)
					.Select(r => r.transform.Find(path.Substring(i + 1))).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
			}
			return EngineHost.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return EngineHost.SceneObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (var mb in components.OfType<MonoBehaviour>().ToList())
				found |= !mb.destroyed && EngineHost.Send(mb, methodName, value, value != null);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
