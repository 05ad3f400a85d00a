// Stand-ins for UnityEngine.AudioSource and AudioClip: nothing is heard; a source plays until its clip's length has passed.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float start;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		// Sound ignores timeScale, so the clip runs on unscaled time.
		public bool isPlaying { get { return playing && clip != null && (loop || Time.realtimeSinceStartup - start < clip.length); } }

		public void Play() { playing = true; start = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
	}
}
