// Stand-in for UnityEngine.Screen: a 1280x720 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
	}
}
