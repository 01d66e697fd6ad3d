/*
 * Shows the help pages help1 to help3 from Resources one at a time inside the MenuGame window,
 * holding engine control while open. Next moves forward until the last page, where OK closes the
 * menu. Closing reopens the game menu when isFromGameMenu is set, or otherwise shows the
 * translated level name as a big label.
 */
using UnityEngine;


public class MenuTuition : MenuGame
{  
	string lng_next = ClientSQL.GetTranslate("Следующий");
	string lng_ok = ClientSQL.GetTranslate("Ок");
	
    int textureCount = 3;
	
	/// <summary>
	/// A 1-based page number, matching the resource names help1 to help3.
	/// </summary>
	int textureCurrent = 1;
	
	Texture texture;
	
	
	public bool isFromGameMenu = false;
	
	protected override void Start () {
		Engine.GetControll();
		LoadTexture(textureCurrent);
	}
	protected override void OnGUI() {
		GUI.depth = 1;
	    GUI.skin = Global.activeObj.gameSkin;
	    menuPos = new Vector2(Screen.width / 2 - 400, Screen.height / 2 - 300);
	    
		Rect pos = new Rect(menuPos.x, menuPos.y, 800, 600);
		GUI.Box(pos, string.Empty, GUI.skin.window);
		
		GUIDrawCloseButton();
		
		GUI.DrawTexture(pos, texture);
		
		pos = new Rect(menuPos.x + 400 - buttonSize.x * 0.5f, menuPos.y + 515, buttonSize.x, buttonSize.y);
		
		if (textureCurrent < textureCount) {
			if ( GUI.Button(pos, lng_next, GUI.skin.GetStyle("ButtonGreen")) ) {
		    	SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				textureCurrent ++;
				LoadTexture(textureCurrent);
			}
		} else {
			if ( GUI.Button(pos, lng_ok, GUI.skin.GetStyle("ButtonGreen")) ) {
		    	SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				CloseMenu();
			}
		}
	}
	
	void LoadTexture(int number) {
		// Resources.Load returns null when no such asset exists.
		texture = Resources.Load("Textures/help" + number) as Texture;
	}
	
	
	public override void CloseMenu() {
		// Engine control is released before the follow-up menu or label appears.
		DestroyMenu();
		if (isFromGameMenu) {
			gameObject.AddComponent<MenuGame>();
		} else {
			GUIBigLabel.Show( ClientSQL.GetTranslate( Application.loadedLevelName )) ;
		}
	}
	
	void DestroyMenu() {
		Engine.FreeControll();
		Destroy(this);
	}
}
