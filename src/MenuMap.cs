using UnityEngine;

public class MenuMap : MenuGame {
	string lng_map = ClientSQL.GetTranslate(@"Карта");
	// The map's own button size, so the one the pause menu shares keeps its width.
	new Vector2 buttonSize = MenuGame.buttonSize;

	bool[] enableds;
	string[] levels = System.Enum.GetNames(typeof(LevelTypes));

	void Awake () {
		// Index 0 is never checked, so the first level stays false. Other entries are true only
		// when a save file named after that level exists.
		enableds = new bool[levels.Length];
		for (int i = (levels.Length - 1); i > 0; i--)
			enableds[i] = System.IO.File.Exists(MenuLoad.savePath + Global.profile + "/" + levels[i] + ".dat");
	}

	protected override void Start () {
		// отключим выбор юнитов
		base.Start ( );
		// Buttons take a third of the screen width after 80 px of margins. For example, 1280 px
		// gives 400 px per button.
		buttonSize.x = (Screen.width - 80) / 3f;
	}

	// начальное меню игры
	protected override void OnGUI () {
		GUI.depth = 0;
		GUI.skin = Global.activeObj.gameSkin;
		menuPos = new Vector2(0, 0);

		// выведем кнопки
		//	вернуть ход ...
		GUI.Box(new Rect(menuPos.x, menuPos.y, Screen.width, Screen.height), lng_map + Global.profile);
		// Returning is disabled while the active hero has no life left.
		GUI.enabled = Hero.activeHero.lifePart > 0;
		if (GUI.Button(new Rect(menuPos.x + 20, menuPos.y + 40, buttonSize.x, buttonSize.y),  lng_restore)) CloseMenuMap ();
		GUI.enabled = true;
	}

	// переопределим закрытие меню
	public override void CloseMenu () {
		DestroyMenuMap();
		Engine.activeObject.gameObject.AddComponent < MenuGame > ();
	}

	public virtual void CloseMenuMap () {
		DestroyMenuMap();
	}

	void DestroyMenuMap () {
		Screen.ScreenResized -= OnScreenResizeHandler;
		Engine.FreeControll();
		SetPauseState(false);
		Engine.isShowGUI = true;
		DestroyFoto();
		Destroy(this);
	}
}
