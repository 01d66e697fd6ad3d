/*
 * Runs the main menu screen: it starts menu music, loads one flag texture per language, sorts
 * achievements into three columns and draws the buttons through the OnGui delegate. OnGui starts
 * as a no-op and only gets GUIDrawButtons after the StartDrawButtonsAfter delay or on the first
 * key press, and the showButtons bits then decide which buttons appear. While a popup is open,
 * isMessage disables the GUI. When the options, load or profile component is added to the same
 * GameObject, the menu hides itself by clearing isShowGUI or enabled. Changing the language and
 * confirming exit both end by quitting the application.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Collections;

public class Menu : MonoBehaviour
{

	/// <summary>
	/// Set in Awake, so the Menu that woke last is the one stored here.
	/// </summary>
	public static Menu instance;

	public Transform heroMesh;
	public Transform[] showMeshes = new Transform[0];
	/// <summary>
	/// Delay before StartDrawButtonsAfter first hooks GUIDrawButtons into OnGui.
	/// </summary>
	public float showAfter = 2;// секунды
	/// <summary>
	/// Called from OnGUI. GUIDrawButtons is always removed before it is added, so hooking it
	/// repeatedly still leaves a single subscription.
	/// </summary>
	VoidFunction OnGui = Global.NoAction;

	Vector2 menuPos;	
	/// <summary>
	/// Static initializers run in textual order, so buttonSize must stay above
	/// buttonMarginHorizontal, which reads it: 260 + 42 gives 302 pixels from one main button's
	/// left edge to the next.
	/// </summary>
	static Vector2 buttonSize = new Vector2(260, 40);
	// расстояние между кнопками 
	static float buttonMarginHorizontal = buttonSize.x + 42;
	/// <summary>
	/// Pause between each step of the button reveal in StartDrawButtonsAfter.
	/// </summary>
	float aniButtonWait = 0.2f;
    [HideInInspector]
	public bool isShowGUI = true;		// true - gui виден или не заблокирован
	/// <summary>
	/// Bit 32 also gates the exit, logo, language, link and achievement panel drawing, because all
	/// of them sit inside that block. Update sets 255 to show everything at once.
	/// </summary>
	int showButtons = 0;				// побитовое значение кнопок видимы(1) или нет(0). 1-кнопка достижений, 2-играть, 4-настройки, 32-смена профиля
	/// <summary>
	/// It also drives GUI.enabled, so no menu button reacts while it is true.
	/// </summary>
	bool isMessage = false;		// true - если кнопка нажата и надо блокировать время **
	/// <summary>
	/// Set when Play finds no save folder for the profile, so that CheckIsNewGame starts level 0
	/// instead of the load menu.
	/// </summary>
	bool isNewGamePressed = false;

	/// <summary>
	/// basicWorld achievements, drawn in a column near the right edge and keyed by importance.
	/// </summary>
	SortedList<float, GUIAchieve> achievements;
	/// <summary>
	/// Other achievement types. OnEnable moves the later half into achievementsRight when there are
	/// more than three.
	/// </summary>
	SortedList<float, GUIAchieve> achievementsLeft;
	SortedList<float, GUIAchieve> achievementsRight;
	bool isShowAchieve = false;

	Dictionary<Languages, Texture> langButtons;
	Languages selectedLang = Global.lang;

	GUIStyle styleLogo;
	
    public AudioClip menuMusic;
	public Texture2D calvilioLogo;
	public Texture2D calvilioLogoActive;

	string lng_hello = ClientSQL.GetTranslate("Привет", Global.lang) + ", ";
	string lng_changeProfile = "! " + ClientSQL.GetTranslate("Хотите сменить профиль?");
	string lng_play = ClientSQL.GetTranslate("Играть", Global.lang);
	string lng_achieve = ClientSQL.GetTranslate("Достижения");
	string lng_config = ClientSQL.GetTranslate("Настройки", Global.lang);
	string lng_exit = ClientSQL.GetTranslate("Выход", Global.lang);
	string lng_msgExit = ClientSQL.GetTranslate("Вы действительно хотите выйти из игры?");
	string lng_addNote = ClientSQL.GetTranslate("Отзыв");
	string lng_noOneAchieve = ClientSQL.GetTranslate("У вас пока нет ни одного достижения!");

	/// <summary>
	/// Reverses float order, so each sorted list iterates from the highest importance to the
	/// lowest.
	/// </summary>
	class AchieveComparer : IComparer<float>
	{
		#region IComparer<float> Members

		int IComparer<float>.Compare(float x, float y)
		{
			return y.CompareTo(x);
			
		}

		#endregion
	}

	/// <summary>
	/// The logo style is built once here. Hover shows calvilioLogoActive; the normal and pressed
	/// states show calvilioLogo.
	/// </summary>
	void Awake()
	{
		instance = this;
		ComicsPreorder.isShowToking = false;
		styleLogo = new GUIStyle();
		styleLogo.normal.background = calvilioLogo;
		styleLogo.hover.background = calvilioLogoActive;
		styleLogo.active.background = calvilioLogo;
	}
	
    void Start()
    {
        if (menuMusic)
			SoundMaster.PlayMusic(menuMusic);
		SoundMaster.PlayAmbience(Defaults.instance.soundSilent);

		// если персонажа не существует грузим "игрок"
		if (!Directory.Exists(MenuLoad.savePath + Global.profile))			
			Global.profile = ClientSQL.GetTranslate("Игрок");

		// загрузка текстур языков
		langButtons = new Dictionary<Languages, Texture>();
		// Every Languages value gets an entry, with texDefault used when no flag loads, so the
		// language buttons never draw a null texture.
		foreach (Languages lang in Enum.GetValues(typeof(Languages)))
		{
			// Resource names are built as Textures/flag plus the enum name.
			langButtons[lang] = Resources.Load("Textures/flag" + lang, typeof(Texture)) as Texture;
			// на случай, если кто-то захочет запускать без ресурсов
			if (langButtons[lang] == null) 
			{
				print("Can't find Textures/flag" + lang);
				langButtons[lang] = Defaults.instance.texDefault;
			}
		}

        // показ кнопок с паузами
		StartCoroutine("StartDrawButtonsAfter");
		
		// если в пути Application присутствуют не латинские буквы - то ругаемся, что контент работать не будет
		if (!StringUtils.CheckASCIIPath(Application.dataPath))
			MenuInfo.Create("Please move Bravada folder to another place on your disc! Application path may have latin characters only.", 
			                gameObject, 0, Global.NoAction);

		// Plays the fade with isPlayOut set as the menu opens. ButtonCredits plays it with
		// isPlayOut cleared before it leaves the scene.
		FadeOutIn fadeEffect = Instantiate(Defaults.instance.fadeEffect) as FadeOutIn;
		fadeEffect.isPlayOut = true;
    }

	// подгрузка достижений
	void OnEnable()
	{
		// The lists are rebuilt on each enable, so they reflect Achievements.current at that
		// moment.
		achievements = new SortedList<float, GUIAchieve>(new AchieveComparer());
		achievementsLeft = new SortedList<float, GUIAchieve>(new AchieveComparer());
		achievementsRight = new SortedList<float, GUIAchieve>(new AchieveComparer());
		float inport;
		foreach(Achieve achieveAdd in Achievements.current.Values)
		{
			// Achievements with a difficulty of zero or less are left out of the menu.
			if (achieveAdd.GetDifficult()<=0)
				continue;
			inport = achieveAdd.GetInportance();
			// SortedList rejects duplicate keys, so an equal importance is nudged up by 0.01 until
			// the key is free. Two achievements of importance 5 get keys 5 and 5.01, and the
			// nudged one sorts first under the descending comparer.
			if (achieveAdd.type == AchieveTypes.basicWorld)
			{
				while (achievements.ContainsKey(inport)) inport += 0.01f;
				achievements.Add(inport, new GUIAchieve(achieveAdd));
			}
			else
			{
				while(achievementsLeft.ContainsKey(inport))
					inport += 0.01f;
				achievementsLeft.Add(inport, new GUIAchieve(achieveAdd));
			}

		}


		// With more than three entries, the later half by sort order moves right. For 7 entries c
		// is 3, so the first 3 stay on the left and the last 4 go right.
		if (achievementsLeft.Count > 3)
		{
			// проверить, нечетное ли количество достижений в левой колоне и добавяем индекс если нечетное наличие
			int c = achievementsLeft.Count/2;
			// Keys are collected first because the list can't be changed while its Keys are being
			// enumerated.
			List<float> toRight = new List<float>();
			int j = 0;
			foreach(float i in achievementsLeft.Keys)
			{
				if (j++ >= c ) toRight.Add(i);
			}
			foreach(float i in toRight)
			{
				// The key is kept, and both lists use the same comparer, so the right column keeps
				// the sorted order.
				achievementsRight.Add(i, achievementsLeft[i]);
				achievementsLeft.Remove(i);
			}
		}
	}
	
	void Update()
    {
		// Any key skips the timed reveal: the buttons are hooked, every bit is set at once and the
		// preorder coroutine restarts.
		if (Input.anyKeyDown)
		{
			OnGui -= GUIDrawButtons;
			OnGui += GUIDrawButtons;
			showButtons = 255;
			// Stopping by name before starting keeps at most one SayPreorder running. This works
			// because it is also started by name.
			StopCoroutine("SayPreorder");
			StartCoroutine("SayPreorder");

            // Opens the exit confirmation, or closes a MenuGame component if this object has one.
            if (Input.GetButtonDown("Menu"))
                ButtonMenu();
		}
    }
	
	void OnGUI()
	{
		// Clearing isShowGUI hides the whole menu while options or load run, without unhooking the
		// delegate.
		if (isShowGUI)
			OnGui();
	}

	/// <summary>
	/// Draws the buttons on each IMGUI pass. A click counts from the mouse or from
	/// Joystick.IsButton, using the control name set just before.
	/// </summary>
	void GUIDrawButtons()
	{
		// Below 600 pixels of height the GUI matrix shrinks; at 480 the scale is 0.8, pivoting on
		// the lower centre where the main buttons sit.
		float scale = Screen.height/600f;
		if (Screen.height < 600)
			GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Screen.width*0.5f, Screen.height*0.8f));
		GUI.skin = Global.activeObj.gameSkin;
		GUI.enabled = !isMessage;
		GUI.depth = 4;
		// координаты кнопок
		menuPos = new Vector2((Screen.width - buttonSize.x)*0.5f - buttonMarginHorizontal, Screen.height * 640 / 768);
		Rect rtMenu = new Rect(menuPos.x, menuPos.y, buttonSize.x, buttonSize.y);

		// кнопка достижения
		GUI.SetNextControlName("menuAchieve");
		// The click check is the right operand of &&, so a hidden button is not drawn at all.
		if ((showButtons & 1) > 0 && ( GUI.Button(rtMenu, lng_achieve) || Joystick.IsButton(rtMenu, "menuAchieve")))
		{
			// The toggle happens even with no achievements; the info popup's callback flips it
			// back and clears isMessage.
			isShowAchieve = !isShowAchieve;
			if (achievements.Count == 0)
			{
				isMessage = true;
				MenuInfo.Create(lng_noOneAchieve, gameObject, 3, ()=>
				                {
					isShowAchieve = !isShowAchieve;
					isMessage = false;
				});
			}
		}

		rtMenu.x += buttonMarginHorizontal;
		// кнопка играть
		GUI.SetNextControlName("menuPlay");
		if ( (showButtons & 2) > 0 && (GUI.Button(rtMenu, lng_play, GUI.skin.GetStyle("ButtonGreen")) || Joystick.IsButton(rtMenu, "menuPlay")))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			ButtonPlay();
		}

		rtMenu.x  += buttonMarginHorizontal;
		// кнопка опции
		GUI.SetNextControlName("menuOptions");
		if ( (showButtons & 4) > 0 && (GUI.Button(rtMenu, lng_config) || Joystick.IsButton(rtMenu, "menuOptions")))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			// включение меню опций
			gameObject.AddComponent<MenuOptions>();
			// The menu GUI is hidden while the added MenuOptions component runs.
			isShowGUI = false;
		}

		// смена профиля 
		if ((showButtons & 32) > 0)
		{
			// The profile strip spans the full screen width, 60 pixels below the main row.
			rtMenu = new Rect(0, rtMenu.y + 60, Screen.width, 26);
			GUI.SetNextControlName("menuProfile");
			if (GUI.Button(rtMenu, lng_hello + Global.profile + lng_changeProfile, GUI.skin.GetStyle("ButtonProfile")) || Joystick.IsButton(rtMenu, "menuProfile"))
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				// активируем  компонент смены профиля в меню
				ButtonChangeProfile();
			}
			// версия игры
			GUI.Label(new Rect(Screen.width * 0.5f + Screen.height * 185/768f, Screen.height * 520/768f, 100, 26), 
			          "v " + Global.buildVersion.ToString("0.000") 
			          + (Global.isDemo ? " demo" : string.Empty),
			          GUI.skin.GetStyle("ButtonProfile")); 
			
			
			// кнопка выход
			if (Screen.height < 600)
			{
				// Each corner group first undoes the previous scale with 1/scale around the same
				// pivot, then rescales around its own corner, so exit, logo and flags stay
				// anchored to the top right.
				GUIUtility.ScaleAroundPivot(new Vector2(1/scale, 1/scale), new Vector2(Screen.width*0.5f, Screen.height*0.8f));
				GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Screen.width, 0)); // Работает на win не проверял

			}
			
			rtMenu = new Rect(Screen.width - 60, 20, 40, 40);
            GUI.SetNextControlName("menuExit");
			// A toggle drawn as always on returns false when clicked, and that false is the close
			// button's press signal.
			if (!GUI.Toggle(rtMenu, true, string.Empty, GUI.skin.GetStyle("Close")) || Joystick.IsButton(rtMenu, "menuExit"))
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
				ButtonExit();
			}
			
			
			
			// кнопка логотипа, открывающая титры
			rtMenu = new Rect(Screen.width-254, 25, 172, 26);
            GUI.SetNextControlName("menuCredits");
			if (GUI.Button(rtMenu, string.Empty, styleLogo) || Joystick.IsButton(rtMenu, "menuCredits"))
			{
				// isMessage is set before the credits transition starts, so the menu stops
				// reacting while it fades out.
				isMessage = true;
				StartCoroutine(ButtonCredits());
			}
			
			// кнопки языков
			rtMenu = new Rect(Screen.width-80, 160, 68, 48);
			GUIStyle styleLang = GUI.skin.GetStyle("Texture");
			foreach(KeyValuePair<Languages, Texture> kv in langButtons)
			{
			    GUI.SetNextControlName("menuLang" + kv.Key);
                if (GUI.Button(rtMenu, kv.Value, styleLang) || Joystick.IsButton(rtMenu, "menuLang" + kv.Key))
				{
					SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
					isMessage = true;
					// Only selectedLang changes here. Global.lang is set in ButtonChangeLang, and
					// only if the player confirms. The prompt is shown in the chosen language.
					selectedLang = kv.Key;

					MenuConfirm.Create(
						ClientSQL.GetTranslate(MenuOptions.msg_restartToApplyLang, kv.Key),
						ClientSQL.GetTranslate("Ok", kv.Key), 
						ClientSQL.GetTranslate("Отмена", kv.Key),
						gameObject, 
						GUI.depth - 1, 
						GUI.skin.GetStyle("ButtonRed"), 
						ButtonChangeLang, 
						GUI.skin.GetStyle("ButtonGreen"), 
						delegate
						{
							isMessage = false;
						});
				}

				rtMenu.y += rtMenu.height + 8;
			}

			if (Screen.height < 600)
			{
				// Rescales around the top-left corner, where the external link button sits.
				GUIUtility.ScaleAroundPivot(new Vector2(1/scale, 1/scale), new Vector2(Screen.width , 0));
				GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(0, 0)); // Работает на win не проверял
			}

			rtMenu = new Rect(56, 50, 150, 40);
			GUI.SetNextControlName("menuGreenLight");
			if (GUI.Button(rtMenu, string.Empty, GUI.skin.GetStyle("ButtonGreenlight")) || Joystick.IsButton(rtMenu, "menuGreenLight"))
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				// Opens an external web page in the system browser.
				Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=132480936");
			}
					

			GUI.depth++;
			Joystick.SetBox(new Rect(0,0, Screen.width, Screen.height));
			// достижения
			if (isShowAchieve )
			{
				if (Screen.height < 600)
				{
					GUIUtility.ScaleAroundPivot(new Vector2(1/scale, 1/scale), new Vector2(0, 0));
					GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(0, Screen.height));
					// Работает на win не проверял
				}
				// Columns grow upward from 240 pixels above the bottom, 88 pixels per icon: 64 for
				// the icon plus a 24 pixel gap.
				rtMenu = new Rect(20, (Screen.height - 240), 64, 64);
				foreach(GUIAchieve ga in achievementsLeft.Values)
				{
					// The result is ORed in, so any icon that reports true keeps the menu blocked.
					isMessage |= ga.GUIDrawAchieve(rtMenu, gameObject, GUI.depth - 2);
					rtMenu.y -= rtMenu.width + 24;
				}

				rtMenu = new Rect(104, (Screen.height - 240), 64, 64);
				foreach(GUIAchieve ga in achievementsRight.Values)
				{
					isMessage |= ga.GUIDrawAchieve(rtMenu, gameObject, GUI.depth - 2);
					rtMenu.y -= rtMenu.width + 24;
				}
				if (Screen.height < 600)
				{
					GUIUtility.ScaleAroundPivot(new Vector2(1/scale, 1/scale), new Vector2(0, Screen.height));
					GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Screen.width, Screen.height));
				}
				// The basicWorld column sits 168 pixels from the right edge.
				rtMenu = new Rect((Screen.width - 168), (Screen.height - 240), 64, 64);
				foreach(GUIAchieve ga in achievements.Values)
				{
					isMessage |= ga.GUIDrawAchieve(rtMenu, gameObject, GUI.depth - 2);
					rtMenu.y -= rtMenu.width + 24;
				}
			}
		}
	}
	
	
	// кнопки


	// нажатие кнопки играть
	void ButtonPlay()
	{
        // An existing save folder for the profile hands over to the load menu. Otherwise the
        // profile menu opens, and isNewGamePressed marks that a new game should follow.
        if (Directory.Exists(MenuLoad.savePath + Global.profile))
        {
            // закрываем гуи и включаем компонент меню выбора загрузок
            isShowGUI = false;
            gameObject.AddComponent<MenuLoad>();
        }
        else
        {
            isNewGamePressed = true;
            ButtonChangeProfile();
        }
	}

    // нажатие кнопки смена профиля
	void ButtonChangeProfile()
	{
		// отдаём управление компоненту смены профиля
		gameObject.AddComponent<MenuProfile>();
		// Disabling this component stops Update and OnGUI, so the menu neither draws nor reacts to
		// keys while MenuProfile runs.
		enabled = false;
	}

	void ButtonAchieveOk()
	{
		isMessage = false;
	}


	// меню-(esc) кнопка в гуи
	void ButtonMenu()
	{
		// When a MenuGame component is present, the Menu button closes it instead of asking to
		// exit.
		MenuGame pause = gameObject.GetComponent<MenuGame>();
		if (pause == null)
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			ButtonExit();
		}
		else
		{
			pause.CloseMenu();
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
		}
	}

	// кнопка выход
	void ButtonExit()
	{
		// если уже висит меню подтверждения не добавляем новое
		if (GetComponent<MenuConfirm>() == null)
		{
			isMessage = true;
			// The short Create overload supplies the translated cancel text and the red and green
			// styles. Cancelling only unblocks the menu.
			MenuConfirm.Create(lng_msgExit, lng_exit, gameObject, GUI.depth - 1, ButtonExitGame, delegate() { isMessage = false; });
		}
	}

	void ButtonChangeLang()
	{
		// The language is saved with SaveConfigParams and then the game quits, so the new language
		// takes effect on the next start.
		Global.lang = selectedLang;
		ClientSQL.SaveConfigParams();
		ButtonExitGame();
	}

	void ButtonExitGame()
	{
		print("Application quit");
		Application.Quit();
	}

    /// <summary>
    /// Reveals the buttons one bit at a time, aniButtonWait apart. The masks 1, 3, 7, 15, 31, 63
    /// and 127 add one bit each, so bit 32, the profile block, appears at the sixth step: with the
    /// defaults that is 2 + 5 × 0.2 = 3 seconds in.
    /// </summary>
    IEnumerator StartDrawButtonsAfter()
    {
        yield return new WaitForSeconds(showAfter);
        OnGui -= GUIDrawButtons;
        OnGui += GUIDrawButtons;
        showButtons |= 1;
        yield return new WaitForSeconds(aniButtonWait);
        showButtons |= 3;
        yield return new WaitForSeconds(aniButtonWait);
        showButtons |= 7;
        yield return new WaitForSeconds(aniButtonWait);
        showButtons |= 15;
        yield return new WaitForSeconds(aniButtonWait);
        showButtons |= 31;
        yield return new WaitForSeconds(aniButtonWait);
        showButtons |= 63;
        yield return new WaitForSeconds(aniButtonWait);
        showButtons |= 127;
        yield return new WaitForSeconds(1);
        StopCoroutine("SayPreorder");
        StartCoroutine("SayPreorder");
    }

    // запускается из Menu когда пользователь играет
	public bool CheckIsNewGame()
	{
		// Returns whether Play was pressed without a save. When it is true, this also starts
		// MenuLoad.StartLevel0 on this object.
		if (isNewGamePressed)
			StartCoroutine(MenuLoad.StartLevel0());
		return isNewGamePressed;
	}


	IEnumerator ButtonCredits()
	{
		// Hides all buttons and stops the reveal so it can't turn them back on. Then it shows the
		// loading label and waits for the fade's playTime before it loads the credits scene by
		// name.
		showButtons = 0;
		StopCoroutine("StartDrawButtonsAfter");
		GUIBigLabel.Show(0, ClientSQL.GetTranslate("Загрузка"), false);
		FadeOutIn fadeEffect = Instantiate(Defaults.instance.fadeEffect) as FadeOutIn;
		fadeEffect.isPlayOut = false;
		yield return new WaitForSeconds(fadeEffect.playTime);
		Application.LoadLevel(LevelTypes.Credits.ToString());
	}

	IEnumerator SayPreorder ()
    {
        // Returns ComicsPreorder's enumerator, so the animation runs as this component's
        // coroutine, which lets StopCoroutine by name cancel it.
        return ComicsPreorder.AnimateToking();
    }

	
}
