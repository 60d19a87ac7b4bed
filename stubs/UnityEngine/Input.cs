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

	/// <summary>The keys the code asks for, with Unity's values.</summary>
	public enum KeyCode { Escape = 27, B = 98 }
}
