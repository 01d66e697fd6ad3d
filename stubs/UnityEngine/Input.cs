// Stand-in for the Unity engine: keyboard, virtual buttons and clicks of the current frame,
// pressed by the host through PlayerLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Backspace, Return, Escape, Space }

	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<string> buttons = new HashSet<string>();
		internal static bool isClick;
		static Input() { inputString = string.Empty; }
		public static string inputString { get; internal set; }

		public static bool anyKeyDown { get { return keys.Count > 0 || buttons.Count > 0 || isClick || inputString.Length > 0; } }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(string name) { return keys.Contains((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }
	}
}
