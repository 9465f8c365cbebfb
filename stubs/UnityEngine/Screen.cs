// Stand-in for the engine's Screen: the size that the host sets.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool fullScreen;
		public static float dpi = 96f;
	}
}
