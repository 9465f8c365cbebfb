// Stand-in for the engine's Object: a destroyed object compares equal to null, Destroy takes
// effect at the end of the frame, and Instantiate deep-clones a hierarchy with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;

		internal bool destroyed;
		readonly int instanceId = ++nextInstanceId;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
			{
				EngineLoop.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
			{
				EngineLoop.DestroyNow(obj);
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Instantiate(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
		{
			return (T)Clone(original, parent, instantiateInWorldSpace);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
		{
			T clone = (T)Clone(original, parent, true);
			Transform t = clone is GameObject go ? go.transform : ((Component)(Object)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject root in EngineLoop.Roots())
			{
				T found = root.GetComponentInChildren<T>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopySerializedFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneObjects(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					CopySerializedFields(c, pair.Value, map, 0);
				}
			}
			clone.name = source.name + "(Clone)";
			EngineLoop.AddRoot(clone);
			if (parent != null)
			{
				clone.transform.SetParent(parent, worldPositionStays);
			}
			EngineLoop.Refresh(clone);
			return map[original];
		}

		static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, source.transform.GetType(), false);
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.SetActiveSilently(source.activeSelf);
			Transform t = clone.transform;
			source.transform.CopyTo(t);
			map[source] = clone;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component copy = clone.AttachComponent(c.GetType());
					if (c is Behaviour b)
					{
						((Behaviour)copy).SetEnabledSilently(b.enabled);
					}
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform)
			{
				CloneObjects(child.gameObject, map).transform.Attach(t);
			}
			return clone;
		}

		/// <summary>
		/// Copies what the engine serialises: public fields and [SerializeField] ones. References
		/// into the cloned hierarchy are pointed at their clones.
		/// </summary>
		internal static void CopySerializedFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(field))
					{
						object value = CopyValue(field.GetValue(from), map, depth);
						if (value != Skip)
						{
							field.SetValue(to, value);
						}
					}
				}
			}
		}

		static readonly object Skip = new object();

		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// Any value type is copied whole here, private fields included, even a custom struct
			// without [Serializable] that Unity would leave at its default in the clone.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object obj)
			{
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			}
			if (depth > 10)
			{
				return Skip;
			}
			Type type = value.GetType();
			// Lists and arrays held inside a list or array are copied here too, though Unity does
			// not serialize such nested collections and leaves them at their default.
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = Activator.CreateInstance(type, true);
				CopySerializedFields(value, copy, map, depth + 1);
				return copy;
			}
			return Skip;
		}
	}
}
