using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu control by gamepad: JoystickUp and JoystickDown move the focus among the controls met
/// inside the current box last frame, JoystickA presses the focused one, JoystickLeft and
/// JoystickRight step a focused slider or grid; a disabled control (GUI.enabled false) does nothing.
/// </summary>
public static class Joystick
{
	public static bool isJoystickMouse = false;
	static Rect box;
	static string focused;
	static int frame = -1;
	static List<string> met = new List<string>();

	public static void SetBox(Rect rect)
	{
		box = rect;
	}

	static void Meet(Rect rect, string name)
	{
		if (frame != Time.frameCount)
		{
			frame = Time.frameCount;
			int step = Input.GetButtonDown("JoystickDown") ? 1 : Input.GetButtonDown("JoystickUp") ? -1 : 0;
			if (step != 0 && met.Count > 0)
				focused = met[(met.IndexOf(focused) + step + met.Count) % met.Count];
			met.Clear();
		}
		if (box.Contains(new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f)))
			met.Add(name);
	}

	static int Step(string name)
	{
		if (focused != name || !GUI.enabled) return 0;
		return Input.GetButtonDown("JoystickRight") ? 1 : Input.GetButtonDown("JoystickLeft") ? -1 : 0;
	}

	public static bool IsButton(Rect rect, string name)
	{
		Meet(rect, name);
		return GUI.enabled && focused == name && Input.GetButtonDown("JoystickA");
	}

	public static float Slider(Rect rect, float value, float step, float min, float max, GUIStyle slider, GUIStyle thumb, bool isEnabled, int order, string name)
	{
		Meet(rect, name);
		GUI.SetNextControlName(name);
		value = GUI.HorizontalSlider(rect, value, min, max, slider, thumb);
		return isEnabled ? Mathf.Clamp(value + Step(name) * step, min, max) : value;
	}

	public static int SelectionGrid(Rect rect, int selected, string[] texts, int xCount, string name)
	{
		Meet(rect, name);
		GUI.SetNextControlName(name);
		selected = GUI.SelectionGrid(rect, selected, texts, xCount);
		return Mathf.Clamp(selected + Step(name), 0, texts.Length - 1);
	}
}
