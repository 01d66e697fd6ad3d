using UnityEngine;

/// <summary>
/// A big label in the middle of the screen, shown after a delay; it goes after a few seconds
/// when asked, and with the level in any case.
/// </summary>
public class GUIBigLabel : MonoBehaviour
{
	static float showTime = 3f;
	string text;
	float showFrom;
	bool isHideAfter;

	public static void Show(string text)
	{
		Show(0f, text, true);
	}

	public static void Show(float delay, string text, bool isHideAfter)
	{
		GUIBigLabel label = new GameObject("GUIBigLabel").AddComponent<GUIBigLabel>();
		label.text = text;
		label.showFrom = Time.time + delay;
		label.isHideAfter = isHideAfter;
	}

	void OnGUI()
	{
		if (Time.time < showFrom)
			return;
		if (isHideAfter && Time.time > showFrom + showTime)
		{
			Destroy(gameObject);
			return;
		}
		GUI.depth = -5;
		GUI.Label(new Rect(0, Screen.height * 0.5f - 40, Screen.width, 80), text, Global.activeObj.gameSkin.GetStyle("BigLabel"));
	}
}
