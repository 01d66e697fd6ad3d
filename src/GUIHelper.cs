using UnityEngine;

public static class GUIHelper
{
	/// <summary>A rect in GUI coordinates, in screen pixels through GUI.matrix.</summary>
	public static Rect GUIToScreen(Rect rect)
	{
		Vector3 min = GUI.matrix.MultiplyPoint3x4(new Vector3(rect.x, rect.y, 0f));
		Vector3 max = GUI.matrix.MultiplyPoint3x4(new Vector3(rect.xMax, rect.yMax, 0f));
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}
