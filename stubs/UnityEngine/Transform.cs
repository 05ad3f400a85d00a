// Stand-in for UnityEngine.Transform: parent/children, local and world position/rotation/scale,
// child lookup by name or "a/b" path, Translate/Rotate/LookAt and point/direction conversions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parent_;

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return parent_; }
			set
			{
				if (value == parent_ || (value != null && (value == this || value.IsChildOf(this))))
					return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool wasActive = gameObject.activeInHierarchy, wasAsset = gameObject.IsAsset;
				SetParentRaw(value);
				rotation = rot;
				position = pos;
				var ps = parent_ == null ? Vector3.one : parent_.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (!wasAsset && !gameObject.IsAsset && wasActive != gameObject.activeInHierarchy)
					GameObject.ActivationChanged(gameObject, !wasActive);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			Detach();
			parent_ = p;
			if (p == null)
				EngineHost.roots.Add(gameObject);
			else
			{
				EngineHost.roots.Remove(gameObject);
				p.children.Add(this);
			}
		}

		internal void Detach()
		{
			if (parent_ != null)
				parent_.children.Remove(this);
			parent_ = null;
		}

		bool IsChildOf(Transform t)
		{
			for (var p = parent_; p != null; p = p.parent_)
				if (p == t)
					return true;
			return false;
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		/// <summary>
		/// Multiplies scales axis by axis and ignores rotations between levels, so under a rotated,
		/// non-uniformly scaled parent it can differ from Unity's lossyScale.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				var s = parent_ == null ? Vector3.one : parent_.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform root { get { return parent_ == null ? this : parent_.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// Live, by index, as Unity's: a child removed during the loop lets the next one slip past.
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		/// A direct child by name, or a descendant by "a/b/c" path (inactive ones too).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
				if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null)
					return null;
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var w = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			return parent_ == null ? w : parent_.TransformPoint(w);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(localRotation) * ((parent_ == null ? p : parent_.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 t, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(t) : t;
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(x, y, z);
			if (relativeTo == Space.Self)
				localRotation = localRotation * q;
			else
				rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
