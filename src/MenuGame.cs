/*
 * Start takes control, pauses through SetPauseState, hides the Engine GUI, builds a 3D portrait
 * and subscribes to screen resizes. OnGUI then redraws the window and buttons every frame. The
 * exits through resume, load, settings, tutorial, feedback, the exit dialog and CloseMenu reach
 * DestroyMenuGame, which reverses Start. Buttons that open another menu add that menu as a
 * component on the same GameObject. The static layout values and GUIDrawWindowName are shared with
 * subclasses and other menus.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Pause menu: takes control, slows time, shows a unit portrait and offers resume, load, settings,
/// feedback, the tutorial and exit.
/// </summary>
public class MenuGame : MonoBehaviour
{
	string lng_menu = ClientSQL.GetTranslate("Меню");
	string lng_load = ClientSQL.GetTranslate("Загрузка", Global.lang);
	string lng_config = ClientSQL.GetTranslate("Настройки", Global.lang);
	protected string lng_restore = ClientSQL.GetTranslate("Продолжить", Global.lang);
	string lng_exit = ClientSQL.GetTranslate("Выход", Global.lang);
	string lng_report = ClientSQL.GetTranslate("Отзыв", Global.lang);
	string lng_msgExit = ClientSQL.GetTranslate("Вы действительно хотите выйти из игры?");
	string lng_showHelp = ClientSQL.GetTranslate("Показать обучение");

	/// <summary>
	/// Set again on every OnGUI pass, so GUIDrawCloseButton needs an OnGUI pass to have set it
	/// first.
	/// </summary>
	protected static Vector2 menuPos;
	protected static float buttonMargin = 70f;
	public static float windowNameHeight = 70f;
	protected static Vector2 buttonSize = new Vector2(260f, 40f);
	/// <summary>
	/// The window panel sits at depth 3, the portrait backing at 3 * 0.9 = 2.7 and the portrait at
	/// 3 * 0.8 = 2.4.
	/// </summary>
	public static float gui3DMenuDepth = 3f;

	protected GUI3D.GUI3DPanel back;
	protected GUI3D.GUI3DPanel fotoBack;
	protected GUI3D.GUI3DObject foto;

	protected string lng_descr;
	protected string lng_unitName;
	/// <summary>
	/// True while the exit confirmation is open. It disables every button until the cancel delegate
	/// clears it.
	/// </summary>
	bool isMessage = false;

	protected virtual void Start()
	{
		Engine.GetControll();
		SetPauseState(true);
		Engine.isShowGUI = false;
		Global.SetCursor(Global.activeObj.curArrow);
		CreateFoto();
		Screen.ScreenResized += OnScreenResizeHandler;
	}

	/// <summary>
	/// The handler is removed before CloseMenu runs. CloseMenu does nothing when the hero's
	/// lifePart is not above 0, and in that case the menu stays open.
	/// </summary>
	protected virtual void OnScreenResizeHandler()
	{
		print("Close menu when resized");
		Screen.ScreenResized -= OnScreenResizeHandler;
		CloseMenu();
	}

	protected void CreateFoto()
	{
		Unit etalon;
		int i = 0;
		// Makes up to 10 random picks, skipping Boss-team units, Hero instances and units without
		// a collider. A pick that qualifies breaks out of the loop with i below 10.
		do
		{
			etalon = Engine.activeUnits[Random.Range(0, Engine.activeUnits.Count)];
			if (etalon.team != TeamTypes.Boss && (etalon is Hero) == false && etalon.collider)
				break;
			i++;
		}
		while (i < 10);
		// i reaches 10 only when every pick failed. The named etalon is then loaded and its
		// translations and facing direction are set.
		if (i >= 10)
		{
			etalon = Serializer.GetUnitEtalon("Dwarf4_2blaster2");
			etalon.LoadTranslates();
			etalon.startObjectDirection = Vector3.up;
		}
		CreateFoto(etalon);
	}

	protected void CreateFoto(Unit unit)
	{
		back = new GUI3D.GUI3DPanel(Defaults.instance.GUI3DWindow,
							new Rect(Screen.width / 2 - 415, Screen.height / 2 - 300, 830, 630), gui3DMenuDepth);
		Renderer rend = unit.transform.FindChild("mesh").renderer;
		Renderer ceil = unit.transform.FindChild("ceil").renderer;
		lng_descr = unit.lng_desc;
		lng_unitName = unit.lng_name + ":";
		// Shorter meshes get a larger frame. For example, a bounds height of 0.6 gives dy = 0.2
		// and h = 240, while a height of 1 gives h = 200.
		float dy = (1f - rend.bounds.size.y) * 0.5f;
		float h = 200f * (1f + dy);
		Rect r = new Rect((Screen.width - h) * 0.5f - 160f, Screen.height * 0.5f - h + 45f, h, h);

		foto = new GUI3D.GUI3DObject(rend.transform, r, GUI3D.AlignmentTypes.LowerCenter, gui3DMenuDepth * 0.8f);
		foto.GUIPosition = r;

		// Removing StartRRotate leaves the portrait at the fixed orientation that is set next.
		Destroy(foto.transform.GetComponent<StartRRotate>());
		foto.transform.localRotation = Quaternion.LookRotation(unit.startObjectDirection);

		Transform ceilCopy = Instantiate(ceil.transform) as Transform;
		ceilCopy.parent = foto.transform;
		ceilCopy.renderer.material.shader = Shader.Find("Unlit/Transparent");
		ceilCopy.localPosition = Vector3.zero;
		ceilCopy.localScale = Vector3.one;
		// The parent's forward and world up are converted into the portrait's local space, so the
		// ceil copy faces the same way as in the world.
		ceilCopy.localRotation = Quaternion.LookRotation(foto.transform.InverseTransformDirection(foto.transform.parent.TransformDirection(Vector3.forward)),
													foto.transform.InverseTransformDirection(Vector3.up));

		ParticleSystem[] childParticles = foto.transform.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in childParticles)
			Destroy(ps);
		foto.transform.renderer.material.color = Color.white;
		// Tilts the portrait by -π/6 about its own forward and then by -π/18 about the camera's
		// right axis.
		foto.transform.RotateAround(foto.transform.forward, -Mathf.PI / 6f);
		foto.transform.RotateAround(Camera.main.transform.right, -Mathf.PI / 18f);

		r = Unit.GUIGetSelectBackPos(foto.position);
		// Moves the backing down by 200 * dy, the same amount h grew by, so it stays under the
		// enlarged portrait.
		r.y += 200f * dy;
		fotoBack = new GUI3D.GUI3DPanel(r, gui3DMenuDepth * 0.9f, Global.activeObj.normal3DBack);
		fotoBack.GUIPosition = r;
	}

	protected void DestroyFoto()
	{
		back.Destroy();
		foto.Destroy();
		fotoBack.Destroy();
	}

	protected virtual void OnGUI()
	{
		GUI.depth = 0;
		GUI.skin = Global.activeObj.gameSkin;
		// The GUI matrix does not move the 3D panel, so it is repositioned by hand. For example,
		// at a height of 480 it becomes 664x504 centred on the screen.
		if (Screen.height < 600 && Joystick.isJoystickMouse == false)
		{
			float sc = (float)Screen.height / 600;
			GUIUtility.ScaleAroundPivot(new Vector2(sc, sc), new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
			back.position = new Rect((Screen.width - 830 * sc) * 0.5f, (Screen.height - 600 * sc) * 0.5f, 830 * sc, 630 * sc);
		}

		GUI.enabled = !isMessage;

		menuPos = new Vector2(Screen.width / 2 - 400, Screen.height / 2 - 300);
		Rect pos = new Rect(menuPos.x, menuPos.y, 800f, 600f);
		GUIDrawWindowName(lng_menu, pos);

		// Resume also needs a living hero, while the other buttons depend only on isMessage.
		GUI.enabled = Hero.activeHero.lifePart > 0f && !isMessage;

		// Six buttons start 132 below the menu's top and are spaced 70 apart.
		pos = new Rect(menuPos.x + 452f, menuPos.y + 132f, buttonSize.x, buttonSize.y);
		GUI.SetNextControlName("menu" + lng_restore);
		if (GUI.Button(pos, lng_restore, GUI.skin.GetStyle("ButtonGreen")) ||
			Joystick.IsButton(pos, "menu" + lng_restore))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			// Each handler that tears the menu down returns, so no later button is drawn in that
			// pass.
			DestroyMenuGame();
			return;
		}

		GUI.enabled = !isMessage;

		pos.y += buttonMargin;
		GUI.SetNextControlName("menu" + lng_load);
		if (GUI.Button(pos, lng_load) ||
			Joystick.IsButton(pos, "menu" + lng_load))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);

			this.gameObject.AddComponent<MenuLoad>();
			DestroyMenuGame();
			return;
		}

		pos.y += buttonMargin;
		GUI.SetNextControlName("menu" + lng_config);
		if (GUI.Button(pos, lng_config) ||
			Joystick.IsButton(pos, "menu" + lng_config))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			this.gameObject.AddComponent<MenuOptions>();
			DestroyMenuGame();
			return;
		}

		pos.y += buttonMargin;
		GUI.SetNextControlName("menu" + lng_report);
		if (GUI.Button(pos, lng_report) ||
			Joystick.IsButton(pos, "menu" + lng_report))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			ButtonReport();
		}

		pos.y += buttonMargin;
		GUI.SetNextControlName("menu" + lng_showHelp);
		if (GUI.Button(pos, lng_showHelp) ||
			Joystick.IsButton(pos, "menu" + lng_showHelp))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			DestroyMenuGame();
			this.gameObject.AddComponent<MenuTuition>().isFromGameMenu = true;
			return;
		}

		pos.y += buttonMargin;
		GUI.SetNextControlName("menu" + lng_exit);
		if (GUI.Button(pos, lng_exit, GUI.skin.GetStyle("ButtonRed")) ||
			Joystick.IsButton(pos, "menu" + lng_exit))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			// Depth - 1 draws the dialog above this menu. The exit coroutine runs on
			// Engine.activeObject because coroutines on this component stop once it is destroyed.
			isMessage = true;
			MenuConfirm.Create(lng_msgExit, lng_exit, this.gameObject, GUI.depth - 1,
				() => { Engine.activeObject.StartCoroutine(ExitLevel()); },
				() => { isMessage = false; });
		}

		pos = new Rect(menuPos.x + 70f, menuPos.y + 385f, 330f, 170f);
		GUI.Label(pos, lng_unitName);
		pos.y += 42f;
		GUI.Label(pos, lng_descr, GUI.skin.GetStyle("UnitParamsLeft"));

		// Editor only. The selection index is cast straight to DifficultTypes, which relies on the
		// enum values running 0, 1, 2 in name order.
		if (Application.isEditor)
		{
			Global.difficultLevel =
				(DifficultTypes)GUI.SelectionGrid(new Rect(menuPos.x + 20f, menuPos.y + 20f, 300f, 40f),
							(int)Global.difficultLevel, System.Enum.GetNames(typeof(DifficultTypes)), 3);
		}
		if (Application.isEditor)
		{
			Rect r = new Rect(menuPos.x + 20f, menuPos.y + 80f, 300f, 40f);
			// Lists, 20 pixels apart, each achievement whose first showProgress value is above 2,
			// except CollectSatisfaction ones.
			foreach (Achieve a in Achievements.current.Values)
			{
				if (a.type != AchieveTypes.CollectSatisfaction && a.showProgress[0] > 2)
				{
					GUI.Label(r, a.name + " " + (a.progress + a.accumulation.Count) +
						" (" + a.showProgress[0] + ',' +
							a.showProgress[1] + ',' +
							a.showProgress[2] + ')');

					r.y += 20f;
				}
			}
		}
	}

	protected void GUIDrawCloseButton()
	{
		GUI.SetNextControlName("menuClose");
		// Sits 60 pixels in from the right edge of the 800-wide window.
		Rect pos = new Rect(menuPos.x + 800f - 60f, menuPos.y + 23f, 40f, 40f);
		if (GUI.Button(pos, string.Empty, GUI.skin.GetStyle("Close")) ||
			Joystick.IsButton(pos, "menuClose"))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			CloseMenu();
		}
	}

	public static void GUIDrawWindowName(string name, Rect pos)
	{
		// Dims the whole screen and registers it as the joystick box before the window itself is
		// drawn.
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUI.skin.scrollView);
		Joystick.SetBox(new Rect(0, 0, Screen.width, Screen.height));

		GUI.Box(pos, name, GUI.skin.window);
		// A 2-pixel always-on toggle in the ExpProgress style serves as a divider under the title.
		GUI.Toggle(new Rect(pos.x + 270, pos.y + windowNameHeight, buttonSize.x, 2f), true, string.Empty,
					GUI.skin.GetStyle("ExpProgress"));
	}

	/// <summary>
	/// Does nothing while the hero's lifePart is 0 or less, so the menu cannot be dismissed then.
	/// </summary>
	public virtual void CloseMenu()
	{
		if (Hero.activeHero.lifePart > 0f)
			DestroyMenuGame();
	}

	void ExitGame()
	{
		Engine.SaveCurrent();

		print("Application quit");
		Application.Quit();
	}

	IEnumerator ExitLevel()
	{
		// Teardown sets timeScale back to 1 first, so the fade wait runs in real game time and not
		// at the paused rate.
		DestroyMenuGame();
		GUIBigLabel.Show(0f, ClientSQL.GetTranslate("Загрузка"), false);
		FadeOutIn fadeEffect = Instantiate(Defaults.instance.fadeEffect) as FadeOutIn;
		fadeEffect.isPlayOut = false;
		yield return new WaitForSeconds(fadeEffect.playTime);
		// The game is saved only while the hero is alive.
		if (Hero.activeHero.lifePart > 0f)
			Engine.SaveCurrent();
		Application.LoadLevel("MainMenu");
	}

	void ButtonReport()
	{
		DestroyMenuGame();
		// MenuFeedback's own Start takes control again right after this teardown.
		this.gameObject.AddComponent<MenuFeedback>();
	}

	/// <summary>
	/// Undoes everything Start did: the resize handler, control, pause, GUI visibility and the 3D
	/// portrait.
	/// </summary>
	void DestroyMenuGame()
	{
		// Removing the handler keeps a later resize from reaching this destroyed menu.
		Screen.ScreenResized -= OnScreenResizeHandler;
		Engine.FreeControll();
		SetPauseState(false);
		Engine.isShowGUI = true;
		DestroyFoto();
		Destroy(this);
	}

	public static void SetPauseState(bool isPause)
	{
		// The pause slows time to 0.01 instead of stopping it.
		if (isPause)
			Time.timeScale = 0.01f;
		else Time.timeScale = 1f;
		// fixedDeltaTime follows timeScale, which keeps 50 physics steps per game second. It is
		// 0.0002 while paused and 0.02 on resume.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
