// Stand-ins for UnityEngine.Animation, AnimationClip and Animator: nothing moves; an Animation plays for its clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; } = 1f;
	}

	public class Animation : Behaviour
	{
		float start = float.NegativeInfinity;

		public AnimationClip clip { get; set; }
		public bool isPlaying { get { return clip != null && Time.time - start < clip.length; } }

		public bool Play() { start = Time.time; return true; }
		public void Rewind() { if (isPlaying) start = Time.time; }
	}

	public class Animator : Behaviour
	{
		internal readonly HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string n) { triggers.Add(n); }
	}
}
