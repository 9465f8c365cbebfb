// Stand-in for the engine's profiler, which the program names but does not call.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
	}
}
