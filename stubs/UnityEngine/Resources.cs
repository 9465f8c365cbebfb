// Stand-in for the engine's Resources: Load reads the JSON layouts in the Resources folder beside
// the program (src/Resources/, copied to the build output). A layout is a GameObject with its name,
// active state, tag, local position, components (a "type" and field values) and children; a
// field that holds an Object takes the path of an object inside the same layout ("" for its root),
// or "@" and a Resources path. A layout with a "size" (and maybe a "pivot") is a UI object with a
// RectTransform.
// A scene layout is an array of such root objects. A layout with a "type" at its top is an asset
// of that type (a ScriptableObject, a Material) with its field values. A PNG is a Texture2D.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>
		/// Stand-in only: the folder that holds the layouts.
		/// </summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!loaded.TryGetValue(path, out Object asset) || asset == null)
			{
				string file = Path.Combine(folder, path + ".json");
				// A PNG gives only a Texture2D, so asking this path for a Sprite returns null
				// here, where Unity can return a Sprite for a texture imported as one.
				if (File.Exists(Path.Combine(folder, path + ".png")))
				{
					Texture2D texture = new Texture2D(1, 1);
					texture.LoadImage(File.ReadAllBytes(Path.Combine(folder, path + ".png")));
					texture.name = path.Substring(path.LastIndexOf('/') + 1);
					loaded[path] = texture;
					return systemTypeInstance.IsInstanceOfType(texture) ? texture : null;
				}
				if (!File.Exists(file))
				{
					return null;
				}
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					string name = path.Substring(path.LastIndexOf('/') + 1);
					asset = doc.RootElement.TryGetProperty("type", out JsonElement type) ? BuildAsset(doc.RootElement, FindType(type.GetString()), name) : Build(doc.RootElement, name);
				}
				loaded[path] = asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				return go.GetComponent(systemTypeInstance);
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		internal static List<GameObject> BuildScene(string path)
		{
			List<GameObject> roots = new List<GameObject>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, path + ".json"))))
			{
				foreach (JsonElement e in doc.RootElement.EnumerateArray())
				{
					roots.Add((GameObject)Build(e, path));
				}
			}
			return roots;
		}

		static Object BuildAsset(JsonElement layout, Type type, string name)
		{
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			foreach (JsonProperty p in layout.EnumerateObject())
			{
				if (p.Name != "type")
				{
					SetMember(asset, p.Name, p.Value, null);
				}
			}
			return asset;
		}

		static GameObject Build(JsonElement layout, string defaultName)
		{
			List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
			// Component fields are set only after the whole tree has been built, so a field may
			// point to an object that comes later in the layout.
			GameObject root = BuildObject(layout, defaultName, fields);
			foreach (KeyValuePair<Component, JsonElement> pair in fields)
			{
				foreach (JsonProperty p in pair.Value.EnumerateObject())
				{
					if (p.Name != "type")
					{
						SetMember(pair.Key, p.Name, p.Value, root);
					}
				}
			}
			return root;
		}

		static GameObject BuildObject(JsonElement layout, string defaultName, List<KeyValuePair<Component, JsonElement>> fields)
		{
			string name = layout.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
			bool isRect = layout.TryGetProperty("size", out JsonElement size);
			GameObject go = new GameObject(name, isRect ? typeof(RectTransform) : typeof(Transform), false);
			if (isRect)
			{
				RectTransform rect = (RectTransform)go.transform;
				rect.sizeDelta = (Vector2)Convert(size, typeof(Vector2), go);
				if (layout.TryGetProperty("pivot", out JsonElement pivot))
				{
					rect.pivot = (Vector2)Convert(pivot, typeof(Vector2), go);
				}
			}
			if (layout.TryGetProperty("active", out JsonElement active))
			{
				go.SetActiveSilently(active.GetBoolean());
			}
			if (layout.TryGetProperty("tag", out JsonElement tag))
			{
				go.tag = tag.GetString();
			}
			if (layout.TryGetProperty("position", out JsonElement position))
			{
				go.transform.localPosition = (Vector3)Convert(position, typeof(Vector3), go);
			}
			if (layout.TryGetProperty("components", out JsonElement components))
			{
				foreach (JsonElement c in components.EnumerateArray())
				{
					fields.Add(new KeyValuePair<Component, JsonElement>(go.AttachComponent(FindType(c.GetProperty("type").GetString())), c));
				}
			}
			if (layout.TryGetProperty("children", out JsonElement children))
			{
				foreach (JsonElement child in children.EnumerateArray())
				{
					BuildObject(child, "GameObject", fields).transform.Attach(go.transform);
				}
			}
			return go;
		}

		/// <summary>
		/// Looks in the loaded assemblies, then in those beside the program that are not loaded yet.
		/// </summary>
		static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				try
				{
					Type type = Assembly.Load(AssemblyName.GetAssemblyName(file)).GetType(name);
					if (type != null)
					{
						return type;
					}
				}
				catch (BadImageFormatException)
				{
				}
			}
			// An unknown type name makes Load throw ArgumentException, while a missing file only
			// gives null.
			throw new ArgumentException("No component type " + name);
		}

		static void SetMember(object target, string member, JsonElement value, GameObject root)
		{
			Type type = target.GetType();
			// Non-public fields are set whether or not they carry SerializeField, and public
			// properties are set too; Unity's serialisation fills neither of these.
			FieldInfo field = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
			{
				field.SetValue(target, Convert(value, field.FieldType, root));
				return;
			}
			PropertyInfo property = type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
			if (property == null)
			{
				throw new ArgumentException(type.Name + " has no member " + member);
			}
			property.SetValue(target, Convert(value, property.PropertyType, root));
		}

		static object Convert(JsonElement value, Type type, GameObject root)
		{
			if (value.ValueKind == JsonValueKind.Null)
			{
				return null;
			}
			if (type == typeof(string))
			{
				return value.GetString();
			}
			if (type == typeof(bool))
			{
				return value.GetBoolean();
			}
			if (type.IsEnum)
			{
				return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt32());
			}
			if (type.IsPrimitive)
			{
				return System.Convert.ChangeType(value.GetDouble(), type);
			}
			if (type == typeof(Vector3) || type == typeof(Vector2))
			{
				float[] v = Floats(value);
				return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
			}
			if (type == typeof(Color))
			{
				float[] v = Floats(value);
				return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
			}
			if (typeof(Object).IsAssignableFrom(type) && value.GetString().StartsWith("@"))
			{
				return Load(value.GetString().Substring(1), type);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				// The path is looked up below the layout's root with Transform.Find, so it leaves
				// out the root's own name.
				Transform t = value.GetString() == "" ? root.transform : root.transform.Find(value.GetString());
				if (t == null)
				{
					throw new ArgumentException("No object at " + value.GetString() + " in " + root.name);
				}
				return type.IsInstanceOfType(t.gameObject) ? t.gameObject : (object)t.gameObject.GetComponent(type);
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in value.EnumerateArray())
				{
					list.Add(Convert(item, element, root));
				}
				if (!type.IsArray)
				{
					return list;
				}
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			object instance = Activator.CreateInstance(type, true);
			foreach (JsonProperty p in value.EnumerateObject())
			{
				SetMember(instance, p.Name, p.Value, root);
			}
			return instance;
		}

		static float[] Floats(JsonElement value)
		{
			List<float> floats = new List<float>();
			foreach (JsonElement e in value.EnumerateArray())
			{
				floats.Add(e.GetSingle());
			}
			return floats.ToArray();
		}
	}
}
