/*
 * Runs the player profile window, where each subfolder of the save directory counts as one
 * profile. In list mode the user can pick a profile, delete it after a confirmation popup, or
 * switch into creation mode. Creation mode takes a folder name, shows a preview of a hero head,
 * and writes a new profile. The isNew flag decides which of the two views OnGUI draws. The
 * isMessage flag blocks input while a MenuInfo or MenuConfirm popup is open, and the popup
 * callbacks clear it. SelectProfile ends the window: it stores the choice in Global.profile, saves
 * the config, enables the Menu component and destroys this component.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GUI3D;

public class MenuProfile : MonoBehaviour
{

	private  Vector2 menuPos;
	static Vector2 fotoSize = new Vector2(150,150);
	
	static Vector2 buttonSize = new Vector2(260, 40);
	/// <summary>
	/// Vertical pitch between stacked controls: the 24-pixel gap plus the 40-pixel button height,
	/// so 64.
	/// </summary>
	private float buttonVertMargin = 24 + buttonSize.y;
	Vector2 scrollPos = Vector2.zero;
	/// <summary>
	/// Matches the button height (40) and serves as horizontal padding on each side of the profile
	/// scroll view, leaving room for the scrollbar.
	/// </summary>
	private float scrollWidth = buttonSize.y;
	
	string lng_ok = ClientSQL.GetTranslate ("Ок");
	string lng_prifileExist = ClientSQL.GetTranslate ("Такой профиль уже есть");
	string lng_cantCreate = ClientSQL.GetTranslate ("Не могу создать профиль");
	string lng_deleteProfile = ClientSQL.GetTranslate ("Удалить профиль");
	string lng_cancel = ClientSQL.GetTranslate ("Отмена");
	string lng_newProfile = ClientSQL.GetTranslate("Новый профиль");
	string lng_playersProfiles = ClientSQL.GetTranslate ("Выбери профиль");
	string lng_create = ClientSQL.GetTranslate ("Создать");
	string lng_delete = ClientSQL.GetTranslate ("Удалить");

	private bool isMessage = false;

	private string[] profiles;
	private bool isNew;
	/// <summary>
	/// Text of the name field in creation mode; ButtonNewProfile overwrites it with the account
	/// name.
	/// </summary>
	private string  newProfile = ClientSQL.GetTranslate ("Имя_игрока", Global.lang); 
	/// <summary>
	/// Index into profiles, with -1 meaning no selection; the OK and Delete buttons are drawn only
	/// when it is 0 or more.
	/// </summary>
	private int selectItem = -1;
	private bool isTextClick = false;
	/// <summary>
	/// Heads keyed and sorted by name; ShowFoto looks up a head here and falls back to the first
	/// usable entry in key order.
	/// </summary>
	private  SortedList<String, Head>  heads = new SortedList<string, Head>( Head.LoadAllHeads () );
	
	/// <summary>
	/// Set by ShowFoto and passed to HeroItems.CreateNewProfileFile when the profile is created.
	/// </summary>
	Head selectedHead; 
	private GUI3DObject heroFoto;
	private GUI3DPanel background;
	private GUI3DPanel guiBackLight;
	
	
	static string saveDirectory { get { return MenuLoad.saveDirectory; } }
	
	void Start () {
		
		background = new GUI3DPanel( Defaults.instance.GUI3DWindow,
		                            new Rect((Screen.width * 0.5f) - 415, (Screen.height * 0.5f) - 300, 830, 630),
		                            MenuGame.gui3DMenuDepth 
		                            );

		
		// The save directory must exist before UpdateProfileList calls Directory.GetDirectories on
		// it.
		MenuLoad.CheckSaveDirectory();
		UpdateProfileList();
		// With no profiles at all, the window opens straight into creation mode.
		if (profiles.Length == 0)  ButtonNewProfile();
	}
	
	private void Update() {
		// While a popup is open, Return is ignored so it cannot act on the window underneath.
		if (!isMessage && Input.GetKeyDown(KeyCode.Return)) {
			if (isNew) ButtonCreateProfile();
			else if (selectItem > -1) ButtonSelectProfile();
		}
		if (Input.GetButtonDown("Menu")) {
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			ButtonClose();
		}
	}
	
	void UpdateProfileList() {
		// GetDirectories returns full paths, so the save path prefix is stripped from each one
		// below.
		profiles = Directory.GetDirectories(saveDirectory);
		string subString = MenuLoad.savePath;
		// The prefix is removed in both slash styles. For a savePath of "C:/Saves/", both
		// "C:/Saves/Ann" and "C:\Saves\Ann" become "Ann".
		subString = subString.Replace (@"/", @"\");  
		for (int i = 0; i < profiles.Length; i++) {
			profiles[i] = profiles[i].Replace(MenuLoad.savePath, string.Empty);
			profiles[i] = profiles[i].Replace(subString, string.Empty);
			// Preselects the row of the profile that is currently active, if it is listed.
			if (Global.profile == profiles[i]) selectItem = i;
		}
	}
	
	void OnGUI()
	{
		GUI.skin =  Global.activeObj.gameSkin;
		
		// On screens shorter than 600 pixels the whole GUI is scaled around the centre. At 480
		// pixels the scale is 0.8, and the background panel is resized to match.
		if ( Screen.height < 600 ) {
			float scale = Screen.height / 600.0f;
			GUIUtility.ScaleAroundPivot(new Vector2(scale, scale),  new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
			background.position = new Rect((Screen.width - 830 * scale ) * 0.5f, (Screen.height - 600 * scale ) * 0.5f , 830 * scale, 630 * scale);
		}
		
		 Joystick.SetBox( background.position );
		
		// Top-left corner of an 800x600 window centred on the screen.
		menuPos = new Vector2(Screen.width / 2 - 400, Screen.height / 2 - 300);
		
		// An offset of 270 centres a 260-wide button in the 800-wide window, since 270 + 260 + 270
		// = 800.
		Rect pos = new Rect(menuPos.x + 270, menuPos.y + 116, buttonSize.x, buttonSize.y);
		
		GUI.depth = 1;
		if (isNew) {
			MenuGame.GUIDrawWindowName(lng_newProfile, new Rect(menuPos.x, menuPos.y, 800, 600));
			GUI.enabled = !isMessage;
			
			pos.y +=180;
			Event e = Event.current;
			// The first mouse press in the name field clears the suggested name. isTextClick is never
			// reset here, so this happens once per component.
			if ( e.type == EventType.MouseDown && pos.Contains(e.mousePosition) && ! isTextClick ) {
				newProfile = string.Empty;
				isTextClick  = true;
			}
			
			// Every keystroke is passed through StringUtils.getFileName, so the field only ever
			// holds what that filter returns.
			newProfile =   StringUtils.getFileName( GUI.TextField(pos, newProfile) );
			
			if ( e.type == EventType.KeyDown && e.keyCode == KeyCode.Return && !isMessage ) ButtonCreateProfile();
			
			pos.y +=buttonVertMargin;
			GUI.SetNextControlName ( "profileOk" );
			if (GUI.Button(pos, lng_ok) || Joystick.IsButton(pos, "profileOk") ) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				ButtonCreateProfile();
			}
			pos.y +=buttonVertMargin;
			GUI.SetNextControlName ( "profileCancel" );
			if (GUI.Button(pos, lng_cancel, GUI.skin.GetStyle("ButtonGreen")) || Joystick.IsButton(pos, "profileCancel")) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
				ButtonCancelCreation();
			}
			
			pos = new Rect(menuPos.x + 800 - 60, menuPos.y + 25, 40, 40);
			GUI.SetNextControlName ( "profileClose" );
			if (GUI.Button(pos, string.Empty, GUI.skin.GetStyle("Close")) || Joystick.IsButton( pos , "profileClose" ) ) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
				ButtonClose();
			}
			
		} else {
            MenuGame.GUIDrawWindowName( lng_playersProfiles, new Rect( menuPos.x, menuPos.y, 800, 600 ) );
			GUI.enabled = !isMessage;
			// The visible area is five rows tall (5 × 64 = 320 pixels), and the content is one row
			// of 64 pixels per profile.
			scrollPos = GUI.BeginScrollView( new Rect( pos.x - scrollWidth, pos.y, pos.width + scrollWidth * 2, buttonVertMargin * 5), scrollPos, new Rect(pos.x - scrollWidth, pos.y, pos.width + scrollWidth, buttonVertMargin * profiles.Length) );
			for (int i = 0; i < profiles.Length; i++) {
				GUI.SetNextControlName ( "profile" + i );
				// A toggle returns its current state, so the selected row reports true every
				// frame; the check below keeps the sound to actual changes of selection.
				if (GUI.Toggle(pos, selectItem == i, profiles[i], GUI.skin.button) || Joystick.IsButton( pos , "profile"+i ) ) {
					if (selectItem != i) SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
					selectItem = i;
				}
				
				pos.y += buttonVertMargin;
			}
			GUI.EndScrollView();
			
			
			// Despite their names, styleCreate goes on the OK button and styleDelete on the Create
			// button. The green style therefore sits on OK when profiles exist and on Create when
			// there are none.
			GUIStyle styleCreate;
			GUIStyle styleDelete;
			if (profiles.Length > 0) {
				styleDelete = GUI.skin.button;
				styleCreate = GUI.skin.GetStyle("ButtonGreen");
			}else { 
				styleCreate = GUI.skin.button;
				styleDelete = GUI.skin.GetStyle("ButtonGreen");
			}
			
			// The button row sits six row pitches below the first button: 116 + 6 × 64 = 500.
			pos.y = menuPos.y + 116 + buttonVertMargin * 6;
			pos.width = 200;
			// div is the step between the left edges of the 200-wide buttons: 64 − 40 + 200 = 224,
			// which leaves a 24-pixel gap. The three buttons span 648 pixels, so on a 1024-wide
			// screen the first one starts at (1024 − 448 − 200) / 2 = 188.
			float div = buttonVertMargin - pos.height +  pos.width ;
			pos.x = (Screen.width - div * 2 - pos.width) * 0.5f;
			GUI.enabled = !isMessage;
			GUI.SetNextControlName ( "profileSelect" );
			if (selectItem > -1) {
				if (GUI.Button(pos, lng_ok, styleCreate) || Joystick.IsButton( pos , "profileSelect" ) ) {
					SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
					ButtonSelectProfile();
				}
			}
			pos.x += div;
			GUI.SetNextControlName ( "profileCreate" );
			if (GUI.Button(pos, lng_create, styleDelete) || Joystick.IsButton( pos , "profileCreate" ) ) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				ButtonNewProfile();
			}
			pos.x += div;
			GUI.SetNextControlName ( "profileDelete" );
			if (selectItem > -1) {
				if (GUI.Button(pos, lng_delete, GUI.skin.GetStyle("ButtonRed")) || Joystick.IsButton( pos , "profileDelete" ) ) {
					SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
					// Input is blocked before the confirm popup opens. Confirming runs
					// DeleteSelectProfile, and cancelling runs ButtonMsgOk.
					isMessage = true;
					MenuConfirm.Create( lng_deleteProfile + " " + profiles[selectItem] + "?", lng_delete, gameObject, GUI.depth - 1, new VoidFunction(DeleteSelectProfile), new VoidFunction(ButtonMsgOk));
				}	
			}
			
			// ButtonClose only acts in list mode when a row is selected, so the close button is
			// disabled otherwise.
			GUI.enabled = selectItem > -1 && !isMessage;
			pos = new Rect(menuPos.x + 800 - 60, menuPos.y + 25, 40, 40);
			GUI.SetNextControlName ( "profileClose" );
			if (GUI.Button(pos, string.Empty, GUI.skin.GetStyle("Close")) || Joystick.IsButton( pos , "profileClose" ) ) {
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
				ButtonClose();
				
			}
		}
		// Restores GUI.enabled so that other GUI code drawn later is not left disabled.
		GUI.enabled = true;
	}
	
	
	void ButtonMsgOk() {
		isMessage = false;
	}
	
	void ButtonClose() {
		// In creation mode, closing returns to the list; in list mode, closing picks the selected
		// profile, and with no selection it does nothing.
		if (isNew) ButtonCancelCreation();
		else if (selectItem >= 0) ButtonSelectProfile();
	}
	
	void ButtonCreateProfile() {
		// An existing folder of the same name is refused with a message, and nothing is written.
		if ( Directory.Exists( MenuLoad.savePath + newProfile)) {
			isMessage = true;
			MenuInfo.Create( lng_prifileExist, gameObject, GUI.depth - 1, new VoidFunction(ButtonMsgOk));
			return;
		} else {
			try {
				Directory.CreateDirectory( MenuLoad.savePath + newProfile);	
			} catch ( Exception e) {
				isMessage = true;
				// The exception text is appended to the message, and the method returns before any
				// profile file is written.
				MenuInfo.Create( lng_cantCreate + e.Message, gameObject, GUI.depth - 1, new VoidFunction(ButtonMsgOk));
				return;
			}
			
			HeroItems.CreateNewProfileFile (newProfile, selectedHead);
			
			ButtonCancelCreation();
			UpdateProfileList();
			// SelectProfile destroys this component, but Unity carries out Destroy at the end of
			// the frame, so the lines below still run.
			SelectProfile(newProfile);
			
			Menu menu = gameObject.GetComponent<Menu> ();
			// Overrides the enabling done in SelectProfile: the Menu stays disabled when
			// CheckIsNewGame reports a new game.
			menu.enabled = !menu.CheckIsNewGame ();
		}
	}
	
	
	void ButtonSelectProfile() {
		SelectProfile(profiles[selectItem]);
	}
	
	/// <summary>
	/// The order matters: the profile is set first so that the config save and
	/// HeroItems.ReLoadProgress use the new name. Control then passes back to the Menu component.
	/// </summary>
	void SelectProfile(string profileName) {
		print("select profile " + profileName);
		Global.profile = profileName;
		ClientSQL.SaveConfigParams();
		HeroItems.ReLoadProgress();
		
		background.Destroy();
		Menu menu = gameObject.GetComponent<Menu>();
		menu.enabled = true;
		Destroy(this);
	}
	
	void DeleteSelectProfile() {
		try {
			// Removes the profile folder recursively. On failure, a message is shown and isMessage
			// stays set until it is dismissed.
			Directory.Delete(MenuLoad.savePath + profiles[selectItem], true);	
			isMessage = false;
		} catch (Exception e) {
			isMessage = true;
			MenuInfo.Create("Can't delete profile " + profiles[selectItem] + " " + e.Message, gameObject, GUI.depth - 1, new VoidFunction(ButtonMsgOk));
		}
		
		// The list is refreshed and the selection cleared whether or not the delete succeeded.
		UpdateProfileList();
		selectItem = -1;
	}
	
	void ButtonNewProfile() {
		isNew = true;
		
		// Suggests the current Windows account name as the default profile name.
		newProfile = WindowsIdentity.GetCurrent().Name;
		newProfile = StringUtils.removeSlashesSpaces(newProfile);
		// Keeps the text after the last '/'. When there is none, LastIndexOf gives −1, so the
		// start is 0 and the whole name is kept; the clamp keeps the start inside the string.
		newProfile = newProfile.Substring(Mathf.Clamp(newProfile.LastIndexOf('/') + 1, 0, newProfile.Length - 1));
		
		// A 150×150 preview is centred horizontally, 180 pixels above the screen centre. A
		// highlight panel is built from the same rectangle with a different depth factor.
		Rect pos = new Rect( (Screen.width - fotoSize.x) * 0.5f, Screen.height * 0.5f - 180, fotoSize.x, fotoSize.y );
		heroFoto = new GUI3DObject( Menu.instance.heroMesh.transform, 
		                           pos,
		                           AlignmentTypes.LowerCenter,
		                           MenuGame.gui3DMenuDepth * 0.8f
		                           );
		
		guiBackLight = new GUI3DPanel( Unit.GUIGetSelectBackPos( pos ),
		                              MenuGame.gui3DMenuDepth * 0.9f,
		                              Global.activeObj.normal3DBack
		                              );
		
		ShowFoto ( "_Default" );
	}
	
	/// <summary>
	/// Expects heroFoto and guiBackLight to have been created by ButtonNewProfile.
	/// </summary>
	void ButtonCancelCreation() {
		isNew = false;
		heroFoto.Destroy();
		guiBackLight.Destroy();
	}
    void ShowFoto( string name ) {
    
        // A head that is missing or already destroyed fails this check, and the first valid head
        // in key order is used instead; with no heads loaded, the preview is left unchanged.
        if ( !heads.TryGetValue(name, out selectedHead) || !selectedHead ) {
            Debug.LogWarning("Could not load hero head " + name);
            if (heads.Count > 0) {
                foreach (Head head in heads.Values)
                {
                    selectedHead = head;
                    if (selectedHead) break;
                }
            } else {
                Debug.LogError("Could not load any hero head!");
                return;
            }
        }
        
        // Replaces the previous preview: the old "head" child is removed, and a copy of the chosen
        // head's "mesh" child is attached at the parent's origin with unit scale and no rotation.
        Transform oldHead = heroFoto.transform.FindChild( "head" );
        if ( oldHead ) Destroy( oldHead.gameObject );
        
        oldHead = ( Instantiate( selectedHead.transform.FindChild( "mesh" ) ) as Transform );
        oldHead.name = "head";
        oldHead.parent = heroFoto.transform;
        oldHead.localPosition = Vector3.zero;
        oldHead.localScale = Vector3.one;
        oldHead.localRotation = Quaternion.identity;
    }
    
}
