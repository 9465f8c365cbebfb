// Stand-in for the UI extensions' NicerOutline: an outline that is on or off.
namespace UnityEngine.UI.Extensions
{
	public class NicerOutline : Behaviour
	{
	}
}
