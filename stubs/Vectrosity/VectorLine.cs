// Stand-in for Vectrosity's VectorLine: a line keeps its points, width, colour, caps and state
// on an object of its own, and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
		Discrete,
		Points
	}

	public enum Joins
	{
		Fill,
		Weld,
		None
	}

	public class VectorLine
	{
		public List<Vector3> points3;
		public float lineWidth;
		public string endCap;
		public Texture texture;
		public Joins joins;
		public int layer;
		public Color color = Color.white;
		public float textureScale;
		public LineType lineType;
		public RectTransform rectTransform { get; private set; }

		public static Camera Camera3D { get; private set; }

		public VectorLine(string name, List<Vector3> points, float width) : this(name, points, width, LineType.Discrete, Joins.None)
		{
		}

		public VectorLine(string name, List<Vector3> points, float width, LineType lineType, Joins joins = Joins.None)
		{
			points3 = points;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
			rectTransform = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		}

		public string name
		{
			get { return rectTransform.name; }
			set { rectTransform.name = value; }
		}

		public void SetWidth(float width)
		{
			lineWidth = width;
		}

		/// <summary>
		/// Puts the line's points on an arc round the centre, flat in x and z, from
		/// startDegrees to endDegrees measured from +z towards +x; as many points as the line's
		/// list holds or has room for.
		/// </summary>
		public void MakeArc(Vector3 origin, Vector3 upVector, float xRadius, float yRadius, float startDegrees, float endDegrees)
		{
			int count = Mathf.Max(Mathf.Max(points3.Count, points3.Capacity), 2);
			points3.Clear();
			for (int i = 0; i < count; i++)
			{
				float a = Mathf.Lerp(startDegrees, endDegrees, (float)i / (count - 1)) * Mathf.Deg2Rad;
				points3.Add(origin + new Vector3(Mathf.Sin(a) * xRadius, 0f, Mathf.Cos(a) * yRadius));
			}
		}

		public static void SetCamera3D(Camera camera)
		{
			Camera3D = camera;
		}

		/// <summary>
		/// Draws in the 3D view; the line's object takes the line's layer.
		/// </summary>
		public void Draw3D()
		{
			rectTransform.gameObject.layer = layer;
		}

		public static void Destroy(ref VectorLine line)
		{
			if (line != null)
			{
				Object.Destroy(line.rectTransform.gameObject);
				line = null;
			}
		}
	}
}
