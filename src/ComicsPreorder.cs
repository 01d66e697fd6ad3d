/*
 * Shows a translated pre-order line one letter at a time. AnimateToking is a coroutine: it creates
 * the single ComicsPreorder object on first use, adds a letter every ComicsTextDraw.letterWaitTime
 * seconds, holds the full line for holdTime, then clears isShowToking. OnGUI draws the text only
 * while that flag is set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The pre-order line, typed letter by letter, held for a while, then hidden.
/// </summary>
public class ComicsPreorder : MonoBehaviour
{
	public static bool isShowToking;
	static ComicsPreorder current;
	static float holdTime = 3f;
	string text = string.Empty;

	public static IEnumerator AnimateToking()
	{
		// The Unity null check also treats a destroyed object as missing, so the object is created
		// again.
		if (!current)
			current = new GameObject("ComicsPreorder").AddComponent<ComicsPreorder>();
		string line = ClientSQL.GetTranslate("Предзаказ");
		// Cleared so that a rerun starts typing from an empty line.
		current.text = string.Empty;
		isShowToking = true;
		foreach (char letter in line)
		{
			current.text += letter;
			yield return new WaitForSeconds(ComicsTextDraw.letterWaitTime);
		}
		yield return new WaitForSeconds(holdTime);
		isShowToking = false;
	}

	void OnGUI()
	{
		if (!isShowToking)
			return;
		GUI.depth = 3;
		GUI.Label(new Rect(Screen.width * 0.5f - 200, 20, 400, 40), text, Global.activeObj.gameSkin.GetStyle("ComicsText"));
	}
}
