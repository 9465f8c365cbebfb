// Stand-in for the engine's web request; its members come with the files that call them.
namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
