/*
 * Builds the load screen, which works both during a game and from the main menu without one. Start
 * pauses play and takes unit control. It then reads every file in the profile's save folder into a
 * name-to-path map and turns the known save names into labelled buttons, ordered by turn. OnGUI
 * draws those buttons each frame. Loading goes through a confirmation dialog, except for the
 * "save" continue button. Every exit path ends in DestroyMenu, which undoes what Start set up and
 * removes the component.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class MenuLoad : MenuGame {
	int guiDepth;

	string lng_load = ClientSQL.GetTranslate(@"Загрузка");
	string lng_continue = ClientSQL.GetTranslate(@"Продолжить");
	string lng_undoTurn = ClientSQL.GetTranslate(@"Ход назад");
	string lng_checkPoint = ClientSQL.GetTranslate(@"Чекпоинт");
	string lng_levelStart = ClientSQL.GetTranslate(@"Начало уровня");
	string lng_chapterStart = ClientSQL.GetTranslate(@"Начало Главы");
	string lng_newGame = ClientSQL.GetTranslate(@"Новая игра");

	string lng_msgLoad = ClientSQL.GetTranslate(@"Вы действительно хотите загрузить") + @" ";
	string lng_msgNewGame = ClientSQL.GetTranslate(@"Новая игра приведет к потере текущего прогресса!");
	string lng_msgShowHelp = ClientSQL.GetTranslate(@"Хотите пройти обучение?");

	string lng_ok = ClientSQL.GetTranslate(@"Ok");
	string lng_new = ClientSQL.GetTranslate(@"Новая");
	string lng_cancel = ClientSQL.GetTranslate(@"Отмена");
	string lng_turn = ClientSQL.GetTranslate(@"ход") + " ";

	/// <summary>
	/// The initializer only matters until Start, which overwrites the flag according to whether an
	/// Engine component sits on the same object.
	/// </summary>
	bool isGameMenu = true; // true: время игры; false: меню без игры

	/// <summary>
	/// Maps a save name to its full file path, with forward slashes. The name is the file name
	/// without the folder and without its last four characters. The map is filled once in Start and
	/// only read afterwards.
	/// </summary>
	Dictionary < string, string > saves = new Dictionary < string, string > ( );
	/// <summary>
	/// Returning b - a orders keys from largest to smallest, so sortedSaves lists the save with the
	/// highest turn first, for example 12, 7, 3.
	/// </summary>
	class SortIntDescending : IComparer < int > {
		public int Compare(int a, int b) {
			return b - a;
		}
	}
	/// <summary>
	/// Key is a turn number and value is a save name. SortedList rejects duplicate keys, so
	/// AddToSortedList shifts clashing turns before adding.
	/// </summary>
	SortedList < int, string > sortedSaves = new SortedList < int, string > ( new SortIntDescending ( ) );
	/// <summary>
	/// Button captions keyed by save name. This includes "save", which never enters sortedSaves and
	/// is drawn separately as the continue button.
	/// </summary>
	Dictionary < string, string > saveButtonNames = new Dictionary < string, string > ( );

	public static string saveDirectory
	{
		get {
			return "save";
		}
	}

	/// <summary>
	/// On the macOS player the path points inside the app bundle, and elsewhere it is the relative
	/// save folder. The trailing slash lets callers append the profile name directly.
	/// </summary>
	public static string savePath
	{
		get {
			if ( Application.platform == RuntimePlatform.OSXPlayer )
				return "Bravada.app/save/";
			return saveDirectory + "/";
		}
	}

	// создание папки для сохранений
	public static void CheckSaveDirectory () {
		// Only the top-level folder is created. A failure is logged rather than thrown, so the
		// caller carries on.
		if ( !Directory.Exists ( saveDirectory ) )
			try {
				Directory.CreateDirectory ( saveDirectory );
			} catch (System.Exception e) {
				Debug.LogError("Error! Can't create " + saveDirectory + " directory. " + e.Message);
			}
	}

	/// <summary>
	/// The order matters: control is taken, the in-game GUI hidden and play paused before any
	/// button can be drawn, and DestroyMenu reverses each step.
	/// </summary>
	protected override void Start () {
		// отключим управление юнитами
		Engine.GetControll();
		Engine.isShowGUI = false;
		SetPauseState(true);

		Global.SetCursor(Global.activeObj.curArrow);
		Screen.ScreenResized += OnScreenResizeHandler;

		// With no Engine the menu was opened from the main menu. The game is unpaused, and a
		// random unit from Menu.instance.showMeshes is prepared as the photo.
		isGameMenu = gameObject.GetComponent<Engine>() != null;
		if (isGameMenu) {
			CreateFoto();
		}
		else {
			SetPauseState(false);
			Unit unit = Menu.instance.showMeshes[Random.Range(0, Menu.instance.showMeshes.Length)].GetComponent<Unit>();
			unit.startObjectDirection = Vector3.up;
			unit.LoadTranslates();
			CreateFoto(unit);
		}

		// установим поиск сохраненных файлов
		string[] files = Directory.GetFiles ( savePath + Global.profile );
		foreach (string file in files) {
			// имя файла сохранения
			string fileName = file.Replace("\\", "/");
			// имя сохранения
			string str = fileName;
			// Example: "save/p1/check.dat" becomes "save/p1/check" here. Removing "save/p1" leaves
			// "/check", and removing the slash gives the key "check".
			str = str.Substring(0, str.Length - 4);
			str = str.Replace(savePath.Replace('\\', '/') + Global.profile, string.Empty);
			str = str.Replace("/", string.Empty);
			print(str);
			// сохраним файл
			saves.Add(str, fileName);
		}

		// Only these three names, plus "save", get buttons. Any other file in the folder is stored
		// in saves but never shown.
		AddToSortedList("check", lng_checkPoint);
		AddToSortedList("levelStart", lng_levelStart);
		AddToSortedList("chapter", lng_chapterStart);

		if (saves.ContainsKey("save"))
			saveButtonNames.Add("save", lng_continue + " (" + lng_turn + Engine.GetProgressFromFile ( saves["save"] ) + ")");
	}

	// добавим в сортированный список сохранений
	void AddToSortedList(string saveName, string buttonName) {
		// A missing save is skipped silently, so no button appears for it.
		if (saves.ContainsKey(saveName)) {
			int turn = Engine.GetProgressFromFile(saves[saveName]);
			saveButtonNames.Add(saveName, buttonName + " (" + lng_turn + turn + ")");
			// корректировка неоднозначности ключей
			while (sortedSaves.ContainsKey(turn))
				turn--;
			// A clash moves the later save one key down. If check and levelStart both sit at turn
			// 5, check takes 5 and levelStart takes 4, while its caption still shows turn 5.
			sortedSaves.Add(turn, saveName);
		}
	}

	// игровое меню
	protected override void OnGUI () {
		GUI.depth = guiDepth;
		GUI.skin = Global.activeObj.gameSkin;

		// Below 600 pixels of height, unless the joystick drives the mouse, everything is scaled
		// around the screen centre. For example, 480 gives a scale of 0.8, and the 830×630
		// background shrinks to 664×504, centred.
		if (Screen.height < 600 && !Joystick.isJoystickMouse) {
			float heightScale = Screen.height / 600f;
			GUIUtility.ScaleAroundPivot ( new Vector2 (heightScale, heightScale), new Vector2 (Screen.width * 0.5f, Screen.height * 0.5f) );
			back.position = new Rect ( (Screen.width - 830 * heightScale) * 0.5f, (Screen.height - 600 * heightScale) * 0.5f, 830 * heightScale, 630 * heightScale );
			foto.position = GUIHelper.GUIToScreen(foto.GUIPosition);
			fotoBack.position = GUIHelper.GUIToScreen(fotoBack.GUIPosition);
		}

		// Centres an 800×600 area using integer division. For example, at 1280×720 the origin is
		// (240, 60).
		menuPos = new Vector2 ( Screen.width / 2 - 800/2, Screen.height / 2 - 600/2 );

		// выведем название окна
		Rect rect = new Rect ( menuPos.x, menuPos.y, 800f, 600f );
		GUIDrawWindowName(lng_load, rect);

		// выведем кнопки
		rect = new Rect ( menuPos.x + 452f - 30, menuPos.y + 132f, buttonSize.x + 60f, buttonSize.y );

		// больше 1 сохранения - кнопка сдвигается вниз
		if (isGameMenu) {
			// With a living hero there is no undo button, so the rect moves up one margin and the
			// first save button lands in the undo slot. Otherwise the undo button is shown and is
			// enabled only while a TurnBack consumable remains.
			if (Hero.activeHero && Hero.activeHero.lifePart > 0)
				rect.y -= buttonMargin;
			// кнопка "вернуть ход"
			else {
				GUI.enabled = Consumes.GetCountOf(ConsumeTypes.TurnBack) > 0;
				GUI.SetNextControlName("load" + lng_undoTurn);
				// The caption shows the turn the undo would return to, forwardTurnNumber - 1.
				if (GUI.Button(rect, lng_undoTurn + '(' + (Engine.forwardTurnNumber - 1) + ')', GUI.skin.GetStyle("ButtonGreen")) || Joystick.IsButton(rect, "load" + lng_undoTurn)) {
					Consumes.instance.ButtonUseConsume(Consumes.instance.showParams[(int)ConsumeTypes.TurnBack]);
				}
				GUI.enabled = true;
			}
		}
		// кнопка "продолжить"
		else {
			GUIDrawCloseButton();
			GUI.SetNextControlName("loadSave");
			// искать соответствующее значение GetString("save")
			if (saves.ContainsKey("save")) {
				if (GUI.Button(rect, saveButtonNames["save"], GUI.skin.GetStyle("ButtonGreen")) || Joystick.IsButton(rect, "loadSave")) {
					SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
					LoadFrom(saves["save"]);
				}
			}
		}

		// выведем кнопки загрузки сохранений
		string str = string.Empty;
		// Each save button sits one margin below the previous one, with the highest turn first.
		foreach (string value in sortedSaves.Values) {
			rect.y += buttonMargin;
			str = saveButtonNames[value];
			GUI.SetNextControlName("load" + str);
			if (GUI.Button(rect, str) || Joystick.IsButton(rect, "load" + str)) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				// fileName is declared inside the loop body, so each confirmation delegate keeps
				// its own path. The load runs only after the player confirms.
				string fileName = saves[value];
				MenuConfirm.Create(lng_msgLoad + str + '?', lng_load, gameObject, GUI.depth - 1, delegate () {
					LoadFrom ( fileName );
				}, Global.NoAction);
			}
		}

		// кнопка "Новая" или "Отмена"
		rect.y += buttonMargin * 2;
		// A two-margin gap separates the bottom button from the save list.
		if (isGameMenu) {
			GUI.SetNextControlName("load" + lng_cancel);
			if (GUI.Button(rect, lng_cancel, GUI.skin.GetStyle("ButtonRed")) || Joystick.IsButton(rect, "load" + lng_cancel)) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
				CloseMenu ( );
			}
		}
		else {
			GUI.SetNextControlName("load" + lng_newGame);
			if (GUI.Button(rect, lng_newGame, GUI.skin.GetStyle("ButtonRed")) || Joystick.IsButton(rect, "load" + lng_newGame)) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				ButtonNewGame();
			}
		}
		GUI.enabled = true;

		// фотография юнита и краткое описание
		rect = new Rect ( menuPos.x + 70f, menuPos.y + 385f, 330f, 170f );
		GUI.Label(rect, lng_unitName);
		rect.y += 42f;
		GUI.Label(rect, lng_descr, GUI.skin.GetStyle("UnitParamsLeft"));
	}

	// загрузить выбранный файл
	void LoadFrom(string fileName) {
		print("Load from file " + fileName);
		// On failure the menu stays open under an info message. Only a successful load tears the
		// menu down.
		if (!Engine.LoadFrom(fileName)) {
			MenuInfo.Create(ClientSQL.GetTranslate("Can't load from") + " " + fileName, gameObject, guiDepth - 1, delegate () {
			});
		}
		else {
			DestroyMenu();
		}
	}

	// функция, вызываемая при нажатии кнопки "Новая игра" или "Новая"
	void ButtonNewGame() {
		// Confirmation is asked only when progress could be lost, that is, in a running game or
		// when a chapter save exists. A fresh profile goes straight on.
		if (isGameMenu || saves.ContainsKey("chapter")) {
			MenuConfirm.Create(lng_msgNewGame, lng_new, gameObject, GUI.depth - 1, delegate () {
				QuestShowHelp();
			}, Global.NoAction);
		} else {
			QuestShowHelp();
		}
	}

	// можно ли просмотреть вступительную заставку или загрузить обучение?
	void QuestShowHelp() {
		// With a chapter save the player may skip the tutorial: OK starts it, and declining loads
		// the intro comics scene. Without one the tutorial starts without asking.
		if (saves.ContainsKey("chapter")) {
			MenuConfirm.Create(lng_msgShowHelp, lng_ok, gameObject, GUI.depth - 1, delegate () {
				StartHelpLevel();
			}, delegate () {
				DestroyMenu();
				Application.LoadLevel(LevelTypes.ComicsIntro.ToString());
			});
		}
		else {
			StartHelpLevel();
		}
	}

	// обучение
	void StartHelpLevel() {
		// DestroyMenu destroys this component, and Unity stops coroutines of destroyed behaviours.
		// The level coroutine therefore runs on Menu.instance.
		DestroyMenu();
		Menu.instance.StartCoroutine(StartLevel0());
	}

	/// <summary>
	/// Sets easy difficulty, stops loading from the saved stream and shows the loading label. It
	/// then waits out the fade's playTime before loading Level0, so the fade completes first.
	/// </summary>
	public static IEnumerator StartLevel0() {
		Global.difficultLevel = DifficultTypes.Easy;
		Engine.DoNotLoadFromStream();
		GUI3DText.currentShow = 10;
		GUIBigLabel.Show(0, ClientSQL.GetTranslate("Загрузка"), false);
		FadeOutIn fadeEffect = Object.Instantiate(Defaults.instance.fadeEffect) as FadeOutIn;
		fadeEffect.isPlayOut = false;
		yield return new WaitForSeconds(fadeEffect.playTime);
		print ( "load Level 0" );
		Application.LoadLevel ( LevelTypes.Level0.ToString ( ) );
	}

	/// <summary>
	/// Returns to whichever menu opened this one: a new pause menu in a running game, or the main
	/// menu's GUI otherwise.
	/// </summary>
	public override void CloseMenu () {
		DestroyMenu();
		if (isGameMenu) {
			gameObject.AddComponent < MenuGame > ( );
		}
		else {
			gameObject.GetComponent< Menu > ( ).isShowGUI = true;
		}
	}

	void DestroyMenu () {
		// Must remove the handler added in Start; otherwise the event would keep calling into a
		// destroyed component.
		Screen.ScreenResized -= OnScreenResizeHandler;
		Engine.FreeControll();
		Engine.isShowGUI = true;
		SetPauseState(false);
		DestroyFoto();
		Destroy(this);
	}
}
