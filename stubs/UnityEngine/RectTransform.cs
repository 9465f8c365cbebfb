// Stand-in for the engine's RectTransform: a Transform with a size and a pivot. Its anchors are a
// point at the parent's pivot, so the anchored position is the local position's x and y.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// The rectangle in screen pixels, for an object of a screen-space canvas.
		/// </summary>
		internal Rect screenRect
		{
			get
			{
				Vector3 scale = lossyScale;
				float w = sizeDelta.x * scale.x, h = sizeDelta.y * scale.y;
				return new Rect(position.x - pivot.x * w, position.y - pivot.y * h, w, h);
			}
		}

		/// <summary>
		/// The rectangle's lower left and upper right corners from its anchor.
		/// </summary>
		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
			set { SetOffsets(value, offsetMax); }
		}

		public Vector2 offsetMax
		{
			get { return offsetMin + sizeDelta; }
			set { SetOffsets(offsetMin, value); }
		}

		void SetOffsets(Vector2 min, Vector2 max)
		{
			sizeDelta = max - min;
			anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
		}

		/// <summary>
		/// The rectangle in the object's own space, around its pivot.
		/// </summary>
		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}

		/// <summary>
		/// Layout is not computed by the stand-in, so there is nothing to bring up to date.
		/// </summary>
		public void ForceUpdateRectTransforms()
		{
		}

		internal override void CopyTo(Transform other)
		{
			base.CopyTo(other);
			RectTransform rect = (RectTransform)other;
			rect.sizeDelta = sizeDelta;
			rect.pivot = pivot;
		}
	}
}
