// Stand-in for the engine's CanvasGroup: its settings, which the UI's raycast and selectables heed.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;

		/// <summary>
		/// Whether every enabled group on the object and on its parents allows it.
		/// </summary>
		internal static bool AllAllow(Transform t, System.Predicate<CanvasGroup> allows)
		{
			for (; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !allows(group))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
