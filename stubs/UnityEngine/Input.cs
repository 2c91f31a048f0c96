// Engine stand-in (plain): Unity's Input, read from fields that the player or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Input state is read from static fields that a player loop or test fills; EndFrame clears the
	/// per-frame sets and Reset clears everything.
	/// </summary>
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool multiTouchEnabled = true;
		/// <summary>Mouse buttons held, and those pressed or released this frame; keys pressed this frame; axis values.</summary>
		public static readonly HashSet<int> ButtonsHeld = new HashSet<int>(), ButtonsDown = new HashSet<int>(), ButtonsUp = new HashSet<int>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>(), KeysHeld = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return ButtonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return ButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return ButtonsUp.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return KeysHeld.Contains(key) || KeysDown.Contains(key); }
		/// <summary>
		/// Always false here; Unity reports a key released this frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { float v; return Axes.TryGetValue(axisName, out v) ? v : 0f; }

		internal static void EndFrame() { ButtonsDown.Clear(); ButtonsUp.Clear(); KeysDown.Clear(); }
		internal static void Reset() { EndFrame(); ButtonsHeld.Clear(); KeysHeld.Clear(); Axes.Clear(); touches = new Touch[0]; mousePosition = Vector3.zero; }
	}
}
