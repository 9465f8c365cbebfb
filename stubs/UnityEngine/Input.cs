// Stand-in for the engine's Input: the mouse position and the keys that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape,
		LeftShift,
		RightShift
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		/// <summary>
		/// Stand-in only: the key goes down for the next frame and is held until released.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			held.Add(key);
			down.Add(key);
		}

		public static void ReleaseKey(KeyCode key)
		{
			held.Remove(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
