// Stand-in for the engine's UnityAction delegate.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
