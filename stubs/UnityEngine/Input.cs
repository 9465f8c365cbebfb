// Stand-in for the engine's Input: the mouse position that the host sets.
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition;

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
		}
	}
}
