// Stand-in for the engine's SerializeField, HideInInspector, CreateAssetMenu and RequireComponent attributes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Hides a field in the editor only; it is serialised as before.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName;
		public string menuName;
	}
}

namespace UnityEngine
{
	/// <summary>
	/// Names the components that a component needs on its object; the stand-in adds none.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		public RequireComponent(System.Type type)
		{
		}
	}
}
