using UnityEngine;

/// <summary>
/// The fade prefab: a full-screen texture whose alpha goes from 1 to 0 (out) or from 0 to 1 (in)
/// over playTime. A finished fade-out removes itself.
/// </summary>
public class FadeOutIn : MonoBehaviour
{
	public bool isPlayOut = true;
	public float playTime = 1f;
	public Texture texture;
	float startTime;

	void Start()
	{
		startTime = Time.time;
	}

	void OnGUI()
	{
		float part = Mathf.Clamp01((Time.time - startTime) / playTime);
		GUI.depth = -10;
		GUI.color = new Color(1f, 1f, 1f, isPlayOut ? 1f - part : part);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		if (isPlayOut && part >= 1f)
			Destroy(gameObject);
	}
}
