/*
 * A difficulty picker window derived from MenuGame. Start loads the portraits for the current
 * difficulty, and StartWhenFree waits one second, takes control, hides the engine GUI and lets
 * OnGUI draw. Three toggle-style buttons set Global.difficultLevel, reload the dwarf and enemy
 * textures and switch the description text. The Play button closes the menu: control, GUI and
 * pause state are restored, the component is destroyed and the level title is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MenuDifficult : MenuGame
{
	Texture dwarf,enemy;
    string lng_easy = ClientSQL.GetTranslate(DifficultTypes.Easy.ToString());
    string lng_normal = ClientSQL.GetTranslate(DifficultTypes.Normal.ToString());
	string lng_hard = ClientSQL.GetTranslate(DifficultTypes.Hard.ToString());


    /// <summary>
    /// Indexed by (int)Global.difficultLevel, so the entries must follow the numeric order of Easy,
    /// Normal and Hard.
    /// </summary>
    string[] lng_descs = new string[] {ClientSQL.GetTranslate("Комическое описание сложности Easy"),
        ClientSQL.GetTranslate("Комическое описание сложности Normal"),
		ClientSQL.GetTranslate("Комическое описание сложности Hard")};

    string lng_ok = ClientSQL.GetTranslate("Играть");
    string lng_selectDifficult = ClientSQL.GetTranslate("Выберите сложность");
	 
	/// <summary>
	/// Vertical step between the difficulty rows and the text below them.
	/// </summary>
	static float lineHeight = 85;

	GUIStyle styleOk;
	bool isShowMenu = false;

	protected override void Start ()
    {
        UpdateTextures();
		
		//  на первом лвле кнопки должны быть нежными, пойдем на хитрость!
		if (Application.loadedLevelName == LevelTypes.Level1_1.ToString())
		    styleOk = Global.activeObj.gameSkin.button;
		else
		    styleOk = Global.activeObj.gameSkin.GetStyle("ButtonGreen");
		    
		// гуй подождем чтоб не обращался к нулевому объекту first person controller'a
		StartCoroutine(StartWhenFree());
	}

	IEnumerator StartWhenFree()
	{
		// Until isShowMenu is set after this delay, OnGUI returns at once.
		yield return new WaitForSeconds(1);
		Engine.GetControll();
		Engine.isShowGUI = false;
		isShowMenu = true;
		Global.SetCursor(Global.activeObj.curArrow);
	}


	protected override void OnGUI()
	{
		if (!isShowMenu)
			return;

		GUI.depth = 1;
		
		GUI.skin = Global.activeObj.gameSkin;
		
		// Scaling is skipped in joystick mouse mode. Otherwise, screen heights under 600 shrink
		// around the screen centre.
		if (Screen.height < 600 && !Joystick.isJoystickMouse)
		{
			float scale = Screen.height/600f;
			GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Screen.width*0.5f, Screen.height*0.5f));
		}
		
		// The window is an 800x600 area centred on screen. Its background is drawn 15 pixels
		// further left from a region of GUIAtlas.
		menuPos = new Vector2(Screen.width /2 - 400, Screen.height /2 - 300);
		GUI.DrawTextureWithTexCoords(new Rect(menuPos.x - 15, menuPos.y, 830, 630), Defaults.instance.GUIAtlas, new Rect(0, 0.38476562f, 0.8105469f, 0.6152344f));
		
		Rect rt = new Rect(menuPos.x, menuPos.y, 800, 600);
		GUIDrawWindowName(lng_selectDifficult, rt);
		GUIDrawCloseButton();
		
		rt = new Rect((Screen.width - buttonSize.x)*0.5f, menuPos.y + 130, buttonSize.x, buttonSize.y);
		GUI.SetNextControlName("diff" + lng_easy);
		// GUI.Toggle returns true for the selected level on every pass, so the inner check limits
		// the sound and texture reload to real changes.
		if (GUI.Toggle(rt, Global.difficultLevel == DifficultTypes.Easy, lng_easy, GUI.skin.button) || Joystick.IsButton(rt, "diff" + lng_easy))
		{
			if (Global.difficultLevel != DifficultTypes.Easy)
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				Global.difficultLevel = DifficultTypes.Easy;
				UpdateTextures();
			}
		}

		
		rt.y += lineHeight;
		GUI.SetNextControlName("diff" + lng_normal);
		if (GUI.Toggle(rt, Global.difficultLevel == DifficultTypes.Normal, lng_normal, GUI.skin.button) || Joystick.IsButton(rt, "diff" + lng_normal))
		{
			if (Global.difficultLevel != DifficultTypes.Normal)
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				Global.difficultLevel = DifficultTypes.Normal;
                UpdateTextures();
			}
		}
		rt.y += lineHeight;
		GUI.SetNextControlName("diff" + lng_hard);
		if (GUI.Toggle(rt, Global.difficultLevel == DifficultTypes.Hard, lng_hard, GUI.skin.button) || Joystick.IsButton(rt, "diff" + lng_hard))
		{
			if (Global.difficultLevel != DifficultTypes.Hard)
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				Global.difficultLevel = DifficultTypes.Hard;
                UpdateTextures();
			}
		}
		
		rt = new Rect(menuPos.x + 130, rt.y + lineHeight + 20, 540, 500);
		GUI.Label(rt, lng_descs[(int)Global.difficultLevel]);


		// The portrait is 400 minus half a button width, so 270 with the 260-wide button. Its y
		// comes out at 490 from the window top, then (490 - 270) × 0.5 = 110.
		rt = new Rect(menuPos.x, rt.y + lineHeight, 400 - buttonSize.x*0.5f, 400 - buttonSize.x*0.5f);
		rt.y = (rt.y - menuPos.y - rt.height)*0.5f + menuPos.y;
		GUI.DrawTexture(rt, dwarf);
		// The enemy mirrors the dwarf, with its right edge on the window's 800 pixel edge.
		rt.x = menuPos.x + 800 - rt.width;
		GUI.DrawTexture(rt, enemy);
		
		// Play is centred horizontally in the window, 515 pixels down.
		rt = new Rect(menuPos.x + 400 - buttonSize.x*0.5f, menuPos.y + 515, buttonSize.x, buttonSize.y);
        GUI.SetNextControlName("diff" + lng_ok);
        if (GUI.Button(rt, lng_ok, styleOk) || Joystick.IsButton(rt, "diff" + lng_ok))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			print ("button close");
			CloseMenu();
		}
	}

    private void UpdateTextures()
    {
        // Resource names are built from the enum name, such as Textures/enemyHard; the as cast
        // yields null when nothing loads.
        enemy = Resources.Load("Textures/enemy" + Global.difficultLevel.ToString()) as Texture;
        dwarf = Resources.Load("Textures/dwarf" + Global.difficultLevel.ToString()) as Texture;
    }

	public override void CloseMenu()
	{
		// After teardown, the translated name of the loaded scene is shown in the big label.
		DestroyMenu();
		GUIBigLabel.Show(ClientSQL.GetTranslate(Application.loadedLevelName));
	}

	void DestroyMenu()
	{
		// Reverses StartWhenFree: frees Engine control, shows the engine GUI, unpauses and removes
		// this component.
		Engine.FreeControll();
		Engine.isShowGUI = true;
		MenuGame.SetPauseState(false);
		Destroy(this);
	}
}
