// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: the state that the host
// sets through Engine (keys pressed for one frame, mouse position, touches).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static Touch[] touchList = new Touch[0];

		internal static void BeginFrame() { down = pending; pending = new HashSet<KeyCode>(); }
		internal static void Reset() { pending.Clear(); down.Clear(); mouse = Vector3.zero; touchList = new Touch[0]; }

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static Vector3 mousePosition => mouse;
		public static Touch[] touches => (Touch[])touchList.Clone();
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330
	}
}
