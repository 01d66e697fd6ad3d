/*
 * Lets the player edit audio, graphics quality, grid and health-bar settings on a private Options
 * copy. Changes reach the game only when Apply is pressed. While the menu is open, a coroutine
 * pushes the volume sliders to SoundMaster every half second so the player hears them. Apply
 * writes the volumes to the stored config and the other values to Global. Closing reloads the
 * volumes from that config, so unapplied slider changes are undone.
 */
using UnityEngine;
using System.Collections;

public class MenuOptions : MenuGame {
	/// <summary>
	/// Holds the values being edited. OnGUI writes only here, and nothing leaves it until
	/// ButtonApply.
	/// </summary>
	class Options {
		public int lang;
		public float sfxVolume;
		public float musicVolume;
		public float ambienceVolume;
		public int qualityLevel;
		public bool isShowGrid;
		public bool isHealthBars;
	}

	string lng_options = ClientSQL.GetTranslate ( "Настройки", Global.lang );
	string lng_back = ClientSQL.GetTranslate("Назад", Global.lang);
	string lng_apply = ClientSQL.GetTranslate("Применить", Global.lang);
	string[] lng_langs;
	string[] lng_videoQualities;
	GUIStyle textStyle;
	/// <summary>
	/// Vertical step between rows; each control and its label move down by this much.
	/// </summary>
	static float lineHeight = 64f;
	string lng_music = ClientSQL.GetTranslate(@"Музыка");
	string lng_sfx = ClientSQL.GetTranslate(@"Звуки");
	string lng_ambience = ClientSQL.GetTranslate(@"Ambience");
	string lng_grid = ClientSQL.GetTranslate(@"Сетка");
	string lng_video = ClientSQL.GetTranslate(@"Графика");
	string lng_lang = ClientSQL.GetTranslate(@"Language");
	string lng_healthBars = ClientSQL.GetTranslate(@"Health Bars");
	string lng_screen = ClientSQL.GetTranslate(@"Экран");

	public static string msg_restartToApplyLang = "Нужно перезагрузить приложение для применения настроек языка!";

	Options options;
	/// <summary>
	/// False while the resolution submenu is open, so this menu draws nothing. The submenu's
	/// callback sets it back to true.
	/// </summary>
	bool isShow = true;

	/// <summary>
	/// Unlike MenuMap, this override does not call base.Start. It takes control and pauses itself,
	/// then snapshots the current settings into options.
	/// </summary>
	protected override void Start () {
		Engine.GetControll();
		SetPauseState(true);
		Engine.isShowGUI = false;
		textStyle = Defaults.instance.gameSkin.GetStyle ( "MenuLabel" );
		lng_langs = System.Enum.GetNames ( typeof ( Languages ) );
		// Each language name is translated into that language itself, using index i cast to
		// Languages, so the array order follows the enum order.
		for (int i = 0; i < lng_langs.Length; i++) lng_langs[i] = ClientSQL.GetTranslate ( lng_langs[i], (Languages)i );
		lng_videoQualities = QualitySettings.names;
		for (int i = 0; i < lng_videoQualities.Length; i++) lng_videoQualities[i] = ClientSQL.GetTranslate ( lng_videoQualities[i] );

		options = new Options ();
		options.lang = (int)Global.lang;
		options.sfxVolume = SoundMaster.EffectsVolume;
		options.musicVolume = SoundMaster.MusicVolume;
		options.ambienceVolume = SoundMaster.AmbienceVolume;
		options.qualityLevel = Global.qualityLevel;
		options.isShowGrid = Global.isShowGrid;
		options.isHealthBars = Global.isHealthBars;
		// The preview loop has no exit condition and runs until this component is destroyed.
		StartCoroutine(ShowSoundOption());
	}

	// начальное меню игры
	protected override void OnGUI () {
		GUI.depth = 0;
		GUI.skin = Global.activeObj.gameSkin;

		// Depth and skin are still set before returning, so nothing is drawn while the resolution
		// submenu is up.
		if ( !isShow )
			return;

		// Below 600 pixels of height the whole menu is scaled around the screen centre. For
		// example, 480 gives a scale of 0.8.
		if (Screen.height < 600) {
			float heightScale = Screen.height / 600f;			GUIUtility.ScaleAroundPivot ( new Vector2 (heightScale, heightScale), new Vector2 (Screen.width * 0.5f, Screen.height * 0.5f) );		}
		menuPos = new Vector2 ( Screen.width / 2 - 800/2, Screen.height / 2 - 600/2 );

		// рисуем фон меню
		GUI.DrawTextureWithTexCoords(new Rect(menuPos.x - 15, menuPos.y, 830, 630), Defaults.instance.GUIAtlas, new Rect(0f, 0.38476562f, 0.8105469f, 0.6152344f));
		// выведем название окна
		Rect rect = new Rect ( menuPos.x, menuPos.y, 800f, 600f );
		GUIDrawWindowName(lng_options, rect);

		GUIDrawCloseButton();

		// выведем поля
		const float cellX = 270;
		const float cellLableX = 100;
		const float cellY = 125;

		// music
		Rect labelRect = new Rect ( menuPos.x + cellLableX, menuPos.y + cellY, 300, lineHeight );
		GUI.Label(labelRect, lng_music, textStyle);
		rect = new Rect ( menuPos.x + cellX, menuPos.y + cellY - 9, buttonSize.x, buttonSize.y );
		// The music slider ranges from 0 to 0.8 in 0.08 steps, while ambience and effects run from
		// 0 to 1 in 0.1 steps.
		options.musicVolume = Joystick.Slider(rect, options.musicVolume, 0.08f, 0f, 0.8f, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, true, 1, "optionsMusic");

		// ambience
		labelRect.y += lineHeight;
		GUI.Label(labelRect, lng_ambience, textStyle);
		rect.y += lineHeight;
		options.ambienceVolume = Joystick.Slider(rect, options.ambienceVolume, 0.1f, 0f, 1f, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, true, 2, "optionsAmb");

		// effects
		labelRect.y += lineHeight;
		GUI.Label(labelRect, lng_sfx, textStyle);
		rect.y += lineHeight;
		options.sfxVolume = Joystick.Slider(rect, options.sfxVolume, 0.1f, 0f, 1f, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, true, 3, "optionsSFX");

		// screen params
		labelRect.y += lineHeight;
		GUI.Label(labelRect, lng_screen, textStyle);
		GUI.SetNextControlName("optionsScreen");
		rect.y += lineHeight;
		// Hides this menu and opens the resolution picker at the same depth. The delegate restores
		// visibility when the picker closes.
		if (GUI.Button(rect, ResolutionHelper.Print(SetScreenResolution.GetCurrentResolution())) || Joystick.IsButton(rect, "optionsScreen")) {
			isShow = false;
			MenuResolution.Create(gameObject, GUI.depth, delegate () {  isShow = true;  });
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
		}

		// quality level
		labelRect.y += lineHeight;
		GUI.Label(labelRect, lng_video, textStyle);
		rect.y += lineHeight;
		rect.width = buttonSize.x * 1.53f;
		// The grid returns the chosen index. The sound plays and options changes only when it
		// differs from the stored level.
		int quality = Joystick.SelectionGrid(rect, options.qualityLevel, lng_videoQualities, lng_videoQualities.Length, "optionsGraphics");
		if (options.qualityLevel != quality) {
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			options.qualityLevel = quality;
		}

		// Показывать расчерченное поле
		labelRect.y += lineHeight;
		GUI.Label(labelRect, lng_grid, textStyle);
		rect.y += lineHeight;
		rect.width = buttonSize.y;
		GUI.SetNextControlName("optionsGrid");
		// GUI.Toggle returns the new state, so a mismatch with the stored value means a click this
		// frame. A joystick press counts too, and either case flips the value once. Enabling plays
		// the press sound and disabling plays the undo sound.
		if ((options.isShowGrid != GUI.Toggle ( rect, options.isShowGrid, string.Empty )) || Joystick.IsButton(rect, "optionsGrid")) {
			options.isShowGrid = !options.isShowGrid;
			if (options.isShowGrid)
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			else
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
		}

		// Отображать параметры здоровья других юнитов
		labelRect.x = Screen.width * 0.5f + 10;
		// labelRect.y is not advanced here, so the health-bar toggle shares the grid's row, placed
		// in the right half of the screen.
		GUI.Label(labelRect, lng_healthBars, textStyle);
		rect.x = labelRect.x + 200;
		GUI.SetNextControlName("optionsHealth");
		if ((options.isHealthBars != GUI.Toggle(rect, options.isHealthBars, string.Empty)) || Joystick.IsButton(rect, "optionsHealth")) {
			options.isHealthBars = !options.isHealthBars;
			if (options.isHealthBars)
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			else
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
		}

		// выведем кнопки

		rect = new Rect ( menuPos.x + 400 + buttonSize.y * 0.25f, menuPos.y + 517f, buttonSize.x, buttonSize.y );
		//	"Назад"
		GUI.SetNextControlName("optionsBack");
		if (GUI.Button(rect, lng_back) || Joystick.IsButton(rect, "optionsBack")) {
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			CloseMenu();
		}

		//	"Применить"
		rect.x -= rect.width + rect.height * 0.5f;
		GUI.SetNextControlName("optionsApply");
		if (GUI.Button(rect, lng_apply, GUI.skin.GetStyle("ButtonGreen")) || Joystick.IsButton(rect, "optionsApply")) {
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			ButtonApply();
		}
	}

	// проигрывание тестовых звуков
	IEnumerator ShowSoundOption () {

		while (true) {
			// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the interval
			// near half a real second. For example, at a timeScale of 0.5 the wait is 0.25 scaled
			// seconds, which is 0.5 real seconds.
			yield return new WaitForSeconds(0.5f * Time.timeScale);
			SoundMaster.MusicVolume = options.musicVolume;
			SoundMaster.AmbienceVolume = options.ambienceVolume;
			// The beep plays only when the effects volume changed since the last tick. It sounds
			// 20 units in front of the main camera, giving at most one beep per tick while the
			// slider is dragged.
			if (SoundMaster.EffectsVolume != options.sfxVolume) {
				SoundMaster.EffectsVolume = options.sfxVolume;
				SoundMaster.PlayEffectAfter(0, Defaults.instance.defaultSoundBeep, Camera.main.transform.TransformPoint(Vector3.forward * 20));
			}
		}
			
	}

	// нажата кнопка "Применить"
	void ButtonApply () {
		// если изменен язык -> сообщение о необходимости рестарта
		bool isMessage = (Global.lang != (Languages) options.lang);
		Global.lang = (Languages) options.lang;

		// Only the volumes go into the stored config here. The other values are written to Global.
		ClientSQL.SetConfigParam ("musicVolume", options.musicVolume.ToString());
		ClientSQL.SetConfigParam ("sfxVolume", options.sfxVolume.ToString ());
		ClientSQL.SetConfigParam ("ambienceVolume", options.ambienceVolume.ToString ());

		Global.qualityLevel = options.qualityLevel;
		Global.isShowGrid = options.isShowGrid;
		// Units are recoloured only when the health-bar setting actually changed. Each active unit
		// is reset to white and its life colour recomputed.
		if (Global.isHealthBars != options.isHealthBars) {
			Global.isHealthBars = options.isHealthBars;
			foreach (Unit u in Engine.activeUnits) {
				u.SetColor(Color.white);
				u.UpdateLifeColor();
			}
		}

		// Writes the config after every parameter is set, so the values CloseMenu reads back are
		// the applied ones.
		ClientSQL.SaveConfigParams();

		if (isMessage) {
			string msg = ClientSQL.GetTranslate(MenuOptions.msg_restartToApplyLang);
			MenuInfo.Create(msg, gameObject, GUI.depth - 1, delegate() {
			});
		}
	}

	// закрытие меню
	public override void CloseMenu () {
		// Reloads the last saved volumes, undoing any slider previews the player did not apply.
		SoundMaster.MusicVolume = float.Parse(ClientSQL.GetConfigParam("musicVolume"));
		SoundMaster.EffectsVolume = float.Parse(ClientSQL.GetConfigParam("sfxVolume"));
		SoundMaster.AmbienceVolume = float.Parse(ClientSQL.GetConfigParam("ambienceVolume"));
		DestroyMenu();
		// An Engine on the same object means the menu was opened in a running game, so the pause
		// menu is restored. Otherwise the main menu's GUI is shown again.
		if (gameObject.GetComponent<Engine > () != null) {
			gameObject.AddComponent < MenuGame > ();
		} else {
			gameObject.GetComponent <Menu > ().isShowGUI = true;
		}
	}

	void DestroyMenu () {
		Engine.FreeControll();
		SetPauseState(false);
		Destroy(this);
	}
}
