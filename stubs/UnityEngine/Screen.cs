// Stand-in for UnityEngine.Screen: the size the host set with EngineHost.SetScreen (1280x720 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}
}
