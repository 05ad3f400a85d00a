// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve of keys, evaluated linearly between them.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] k = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Kept sorted by time.
		public Keyframe[] keys
		{
			get { return (Keyframe[])k.Clone(); }
			set { k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); }
		}

		// Straight lines between keys; the first or last key's value outside them; 0 with no keys.
		public float Evaluate(float t)
		{
			if (k.Length == 0) return 0f;
			if (t <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (t <= k[i].time)
				{
					float span = k[i].time - k[i - 1].time;
					return span <= 0f ? k[i].value : k[i - 1].value + (k[i].value - k[i - 1].value) * (t - k[i - 1].time) / span;
				}
			return k[k.Length - 1].value;
		}
	}
}
