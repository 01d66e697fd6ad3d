// Stand-in for the Unity engine: immediate-mode GUI. Every control is recorded for the frame
// (the screen) and hit-tested against the frame's click through the GUI matrix.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is drawn. Each control call records its kind, text and screen-space rect in
	/// PlayerLoop.controls. Input is a single click that the first enabled control containing it
	/// consumes, and this happens on mouse down rather than on mouse up as in Unity.
	/// </summary>
	public enum EventType { MouseDown, KeyDown, Repaint, Used }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		internal Vector2 screenPoint;
		public bool isKey { get { return type == EventType.KeyDown; } }
		/// <summary>The click in GUI coordinates, through the inverse of the current GUI matrix.</summary>
		public Vector2 mousePosition
		{
			get { Vector3 p = GUI.matrix.inverse.MultiplyPoint3x4(new Vector3(screenPoint.x, screenPoint.y, 0f)); return new Vector2(p.x, p.y); }
		}
	}

	public class GUIContent
	{
		public string text;
		public GUIContent() : this(string.Empty) { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		const float charWidth = 8f, lineHeight = 20f;
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();

		/// <summary>
		/// Height comes from a fixed 8 pixels per character and 20 pixels per line, not from font
		/// metrics: 30 characters at width 100 need ceil(240 / 100) = 3 lines, giving 60.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			int lines = 0;
			foreach (string line in content.text.Split('\n'))
				lines += Math.Max(1, (int)Math.Ceiling(line.Length * charWidth / width));
			return lines * lineHeight;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			minWidth = maxWidth = content.text.Length * charWidth;
		}
	}

	public class GUISkin : Object
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!styles.TryGetValue(styleName, out style)) { style = new GUIStyle(); style.name = styleName; styles[styleName] = style; }
			return style;
		}
		public GUIStyle button { get { return GetStyle("button"); } }
		public GUIStyle label { get { return GetStyle("label"); } }
		public GUIStyle window { get { return GetStyle("window"); } }
		public GUIStyle scrollView { get { return GetStyle("scrollView"); } }
		public GUIStyle horizontalSlider { get { return GetStyle("horizontalSlider"); } }
		public GUIStyle horizontalSliderThumb { get { return GetStyle("horizontalSliderThumb"); } }
	}

	/// <summary>One control of the frame's screen, its rect in screen pixels.</summary>
	public class GUIControl
	{
		public string kind, text, controlName, value;
		public Rect rect;
		public bool enabled;
		public int depth;
		public Vector2 centre { get { return new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f); } }
		public override string ToString()
		{
			return kind + " \"" + text + "\"" + (controlName == null ? string.Empty : " name=" + controlName)
				+ (value == null ? string.Empty : " value=" + value) + " rect=" + rect + " centre=" + centre
				+ " depth=" + depth + (enabled ? string.Empty : " disabled");
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			Matrix4x4 m = Matrix4x4.identity;
			m.m00 = scale.x; m.m11 = scale.y;
			m.m03 = pivot.x - scale.x * pivot.x; m.m13 = pivot.y - scale.y * pivot.y;
			GUI.matrix = m * GUI.matrix;
		}
	}

	public static class GUI
	{
		public static int depth;
		public static bool enabled = true;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin currentSkin;
		internal static string nextName;
		internal static int textFieldCount;

		public static GUISkin skin
		{
			get { if (currentSkin == null) currentSkin = new GUISkin(); return currentSkin; }
			set { currentSkin = value; }
		}

		public static void SetNextControlName(string name) { nextName = name; }

		static GUIControl Record(string kind, Rect position, string text)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(position.x, position.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(position.xMax, position.yMax, 0f));
			GUIControl c = new GUIControl();
			c.kind = kind; c.text = text; c.controlName = nextName;
			c.rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
			c.enabled = enabled; c.depth = depth;
			nextName = null;
			PlayerLoop.controls.Add(c);
			return c;
		}

		static bool Hit(Rect position)
		{
			Event e = Event.current;
			if (e.type != EventType.MouseDown || !enabled || !position.Contains(e.mousePosition)) return false;
			e.type = EventType.Used;
			return true;
		}

		static string Name(Texture image) { return image ? image.name : string.Empty; }

		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { Record("Button", position, text); return Hit(position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { Record("Button", position, Name(image)); return Hit(position); }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, text, skin.GetStyle("toggle")); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Record("Toggle", position, text).value = value ? "on" : "off";
			return Hit(position) ? !value : value;
		}
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, Name(image), style); }

		public static void Label(Rect position, string text) { Record("Label", position, text); }
		/// <summary>
		/// The style is ignored here and in both Box overloads.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }

		public static void DrawTexture(Rect position, Texture image) { if (image) Record("Texture", position, image.name); }
		/// <summary>
		/// The texture coordinates are ignored.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }

		public static string TextField(Rect position, string text) { return Text("TextField", position, text); }
		public static string TextArea(Rect position, string text) { return Text("TextArea", position, text); }

		static string Text(string kind, Rect position, string text)
		{
			int id = ++textFieldCount;
			if (Hit(position)) { PlayerLoop.focusOwner = PlayerLoop.guiOwner; PlayerLoop.focusId = id; }
			if (enabled && PlayerLoop.focusOwner == PlayerLoop.guiOwner && PlayerLoop.focusId == id)
			{
				text += Input.inputString;
				Event e = Event.current;
				if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Backspace)
				{
					if (text.Length > 0) text = text.Substring(0, text.Length - 1);
					e.type = EventType.Used;
				}
			}
			Record(kind, position, text);
			return text;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			string name = nextName;
			int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount);
			float w = position.width / xCount, h = position.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				nextName = name;
				Record("Grid", cell, texts[i]).value = i == selected ? "on" : "off";
				if (Hit(cell)) selected = i;
			}
			return selected;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			GUIControl c = Record("Slider", position, string.Empty);
			// The value jumps to the click's position and there is no dragging: a click 75 pixels
			// into a 100-wide slider running from 0 to 2 gives 1.5.
			if (Hit(position)) value = leftValue + (rightValue - leftValue) * Mathf.Clamp01((Event.current.mousePosition.x - position.x) / position.width);
			c.value = value.ToString("0.00");
			return value;
		}

		/// <summary>
		/// Neither scrolls nor clips: the scroll position comes back unchanged, and the content
		/// keeps its own coordinates.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
