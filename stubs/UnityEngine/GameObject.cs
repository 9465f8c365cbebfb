// Stand-in for the engine's GameObject: name, layer, tag, active state and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isSceneRoot;
		bool activeSelfValue = true;
		int layerValue;

		/// <summary>
		/// Any string can be assigned here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, typeof(Transform), true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform), true)
		{
			foreach (Type type in components)
			{
				if (!typeof(Transform).IsAssignableFrom(type))
				{
					AddComponent(type);
				}
			}
		}

		internal GameObject(string name, Type transformType, bool inScene)
		{
			this.name = name;
			AttachComponent(transformType);
			if (inScene)
			{
				EngineLoop.AddRoot(this);
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer
		{
			get { return layerValue; }
			set
			{
				if (value < 0 || value > 31)
				{
					throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
				}
				layerValue = value;
			}
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		internal bool inScene
		{
			get { return transform.root.gameObject.isSceneRoot; }
		}

		public void SetActive(bool value)
		{
			if (value != activeSelfValue)
			{
				activeSelfValue = value;
				EngineLoop.Refresh(this);
			}
		}

		internal void SetActiveSilently(bool value)
		{
			activeSelfValue = value;
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal Component AttachComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AttachComponent(componentType);
			EngineLoop.Refresh(this);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, true, includeInactive);
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null && t.gameObject.activeInHierarchy)
				{
					return found;
				}
			}
			return default(T);
		}

		void Collect<T>(List<T> found, bool recursive, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					found.Add(t);
				}
			}
			if (recursive)
			{
				foreach (Transform child in transform)
				{
					child.gameObject.Collect(found, true, includeInactive);
				}
			}
		}

		/// <summary>
		/// Finds an active object by name, or by path when the name holds a '/'.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in EngineLoop.Roots())
			{
				if (!root.activeSelf)
				{
					continue;
				}
				Transform found = name.Contains("/") ? FindPath(root, name.TrimStart('/')) : FindName(root.transform, name);
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		static Transform FindPath(GameObject root, string path)
		{
			int slash = path.IndexOf('/');
			if (root.name != path.Substring(0, slash))
			{
				return null;
			}
			return root.transform.Find(path.Substring(slash + 1));
		}

		static Transform FindName(Transform t, string name)
		{
			if (t.name == name && t.gameObject.activeInHierarchy)
			{
				return t;
			}
			foreach (Transform child in t)
			{
				Transform found = FindName(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives a bare object with only a Transform, named after the type; Unity's CreatePrimitive
		/// also adds a mesh filter, a mesh renderer and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			return new GameObject(type.ToString());
		}
	}
}
