// Stand-in for the engine's Input: the mouse, its left button and the keys as the host sets
// them; the axes are always 0. A press or key goes down for the next frame; the frame's end
// clears what went down and up. There is no touch screen here.
using System;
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

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> releaseAtEnd = new HashSet<KeyCode>();
		static bool buttonHeld;
		static bool buttonDown;
		static bool buttonUp;

		public static Vector3 mousePosition;

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && buttonHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && buttonDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && buttonUp;
		}

		public static bool GetKey(KeyCode key)
		{
			return heldKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return downKeys.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		/// <summary>
		/// Stand-in only: the left button goes down, and is held until Release.
		/// </summary>
		public static void Press()
		{
			buttonHeld = buttonDown = true;
		}

		public static void Release()
		{
			buttonHeld = false;
			buttonUp = true;
		}

		/// <summary>
		/// Stand-in only: the key is down and held for the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			heldKeys.Add(key);
			downKeys.Add(key);
			releaseAtEnd.Add(key);
		}

		internal static void EndFrame()
		{
			buttonDown = buttonUp = false;
			downKeys.Clear();
			heldKeys.ExceptWith(releaseAtEnd);
			releaseAtEnd.Clear();
		}

		internal static void Reset()
		{
			heldKeys.Clear();
			downKeys.Clear();
			releaseAtEnd.Clear();
			buttonHeld = buttonDown = buttonUp = false;
			mousePosition = Vector3.zero;
		}
	}
}
