// Stand-in for the engine's ScrollRect: it keeps its settings and scrolls nothing.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
	}
}
