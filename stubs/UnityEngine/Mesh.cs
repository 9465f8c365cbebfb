// Stand-in for the engine's Mesh, MeshFilter, Renderer, MeshRenderer and Material: data only,
// nothing is drawn. Renderer.bounds is the mesh's box carried into world space.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];

		public int[] triangles = new int[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = (Vector3[])value.Clone(); }
		}

		public Bounds bounds
		{
			get
			{
				if (vertexArray.Length == 0)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds b = new Bounds(vertexArray[0], Vector3.zero);
				foreach (Vector3 v in vertexArray)
				{
					b.Encapsulate(v);
				}
				return b;
			}
		}
	}

	public sealed class Material : Object
	{
		public Color color = Color.white;

		public Material(Material source)
		{
			color = source.color;
			name = source.name;
		}

		internal Material()
		{
		}

		/// <summary>
		/// Sets a colour of the shader; the stand-in keeps the main colour alone.
		/// </summary>
		public void SetColor(string name, Color value)
		{
			color = value;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;

		public Mesh sharedMesh
		{
			get { return mesh; }
			set { mesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material instance;

		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>
		/// The renderer's own copy of its material, made on first use.
		/// </summary>
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = instance;
				}
				return instance;
			}
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.mesh == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return Physics.ToWorld(transform, filter.mesh.bounds);
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)System.Activator.CreateInstance(typeof(T), true);
		}
	}
}
