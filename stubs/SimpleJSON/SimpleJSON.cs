// Stand-in for the SimpleJSON library: a tree of JSON nodes, parsed through System.Text.Json and
// written as compact JSON. A key or index that is not there reads as a missing node: it equals
// null, reads as a null string, 0 and an empty array, and has no children.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
			{
				return JSONNode.From(doc.RootElement);
			}
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			// Keying into a node that is not an object gives a missing node here, which still
			// equals null and can be keyed again. The library's base indexer returns null itself,
			// so chaining another key onto it throws there.
			get { return new JSONMissing(); }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONMissing(); }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual bool IsNull
		{
			get { return false; }
		}

		public virtual bool IsArray
		{
			get { return false; }
		}

		public virtual string Value
		{
			get { return null; }
		}

		public virtual double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		public virtual JSONArray AsArray
		{
			get { return null; }
		}

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public void Add(JSONNode aItem)
		{
			Add(null, aItem);
		}

		internal abstract void Write(StringBuilder sb);

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONObject obj = new JSONObject();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj.Add(p.Name, From(p.Value));
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						array.Add(From(item));
					}
					return array;
				case JsonValueKind.String:
					return new JSONString(e.GetString());
				case JsonValueKind.Number:
					return new JSONNumber(e.GetDouble());
				case JsonValueKind.True:
				case JsonValueKind.False:
					return new JSONBool(e.GetBoolean());
				default:
					return new JSONNull();
			}
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append(JsonSerializer.Serialize(s));
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? (JSONNode)new JSONNull() : new JSONString(s);
		}

		public static implicit operator int(JSONNode d)
		{
			return d == null ? 0 : d.AsInt;
		}

		/// <summary>
		/// A node equals null when it is missing or JSON null; a node equals a string with its
		/// text.
		/// </summary>
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a is JSONMissing || a is JSONNull;
			if (b == null)
			{
				return aNull;
			}
			if (b is string s)
			{
				return !aNull && a.Value == s;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class JSONObject : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string aKey]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> item in items)
				{
					if (item.Key == aKey)
					{
						return item.Value;
					}
				}
				return new JSONMissing();
			}
		}

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex].Value : new JSONMissing(); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			items.RemoveAll(item => aKey != null && item.Key == aKey);
			items.Add(new KeyValuePair<string, JSONNode>(aKey ?? Guid.NewGuid().ToString(), aItem));
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				WriteString(sb, items[i].Key);
				sb.Append(':');
				items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONMissing(); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override bool IsArray
		{
			get { return true; }
		}

		public override JSONArray AsArray
		{
			get { return this; }
		}

		/// <summary>
		/// An array keeps its items in order; the key is not kept.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			items.Add(aItem);
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONString : JSONNode
	{
		readonly string value;

		public JSONString(string aData)
		{
			value = aData;
		}

		public override string Value
		{
			get { return value; }
		}

		internal override void Write(StringBuilder sb)
		{
			WriteString(sb, value);
		}
	}

	public class JSONNumber : JSONNode
	{
		readonly double value;

		public JSONNumber(double aData)
		{
			value = aData;
		}

		public override string Value
		{
			get { return value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public override double AsDouble
		{
			get { return value; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append(Value);
		}
	}

	public class JSONBool : JSONNode
	{
		readonly bool value;

		public JSONBool(bool aData)
		{
			value = aData;
		}

		public override string Value
		{
			get { return value ? "true" : "false"; }
		}

		public override double AsDouble
		{
			get { return value ? 1.0 : 0.0; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append(Value);
		}
	}

	public class JSONNull : JSONNode
	{
		public override bool IsNull
		{
			get { return true; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append("null");
		}
	}

	/// <summary>
	/// What a key or index that is not there reads as.
	/// </summary>
	class JSONMissing : JSONNode
	{
		public override JSONArray AsArray
		{
			get { return new JSONArray(); }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append("null");
		}
	}
}
