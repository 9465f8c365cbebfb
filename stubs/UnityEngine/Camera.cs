// Stand-in for the engine's Camera: orthographic and perspective projections from its transform,
// with the screen's pixel size; nothing is rendered.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public RenderTexture targetTexture;

		/// <summary>
		/// Nothing is drawn: the target is cleared to the background colour.
		/// </summary>
		public void Render()
		{
			if (targetTexture != null)
				targetTexture.Fill(backgroundColor);
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		/// <summary>
		/// Half the height and half the width of the view at a distance in front of the camera.
		/// </summary>
		Vector2 HalfView(float distance)
		{
			float h = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView(v.z);
			return new Vector3((v.x / half.x + 1f) / 2f * pixelWidth, (v.y / half.y + 1f) / 2f * pixelHeight, v.z);
		}

		/// <summary>
		/// The point at the screen position, z in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView(position.z);
			Vector3 v = new Vector3((position.x / pixelWidth * 2f - 1f) * half.x, (position.y / pixelHeight * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			}
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
		}
	}
}
