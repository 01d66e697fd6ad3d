using UnityEngine;

/// <summary>
/// The scene's shared assets, set in the inspector; the static instance is the last one awakened.
/// </summary>
public class Defaults : MonoBehaviour
{
	public static Defaults instance;

	public GUISkin gameSkin;
	public Texture GUIAtlas;
	public Material GUI3DWindow;
	public Material normal3DBack;
	public Texture texDefault;
	public FadeOutIn fadeEffect;
	public Texture2D curArrow;
	public Texture2D curArrawBlocked;

	public AudioClip soundButtonPress;
	public AudioClip soundButtonUndo;
	public AudioClip soundSilent;
	public AudioClip defaultSoundBeep;
	public AudioClip[] soundsEnemy1;
	public AudioClip[] soundsEnemy2;
	public AudioClip[] soundsHero;
	public AudioClip[] soundsHelper;

	void Awake()
	{
		instance = this;
		Global.activeObj = this;
	}
}
