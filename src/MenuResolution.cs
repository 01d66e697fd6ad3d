/*
 * Runs a modal screen-resolution dialog, along with an extension that formats a Resolution as a
 * label such as "1280x720:60". Create attaches the dialog to a GameObject, takes engine control
 * and sets the arrow cursor; DestroyMenu undoes all three. Start builds one label per supported
 * mode and marks the active one. Choosing a mode or toggling windowed mode applies the change at
 * once and starts ConfirmNewRes. That coroutine shows a countdown popup and restores the previous
 * mode unless the user confirms. The OK button, the close button, or the Start, space or Menu
 * input all end the dialog through OnButtonOk, which calls OnOk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GUI3D;
using System;


public static class ResolutionHelper
{
public static String Print(this Resolution res)
	{
		return res.width + "x" + res.height + ":" + res.refreshRate;
	}
}

public class MenuResolution : MonoBehaviour {
	
	public int depth;
	private Texture2D backCursor;
	private string[] resNames;
	/// <summary>
	/// Index of the active mode in both supportedReses and resNames; it stays 0 when no supported
	/// mode matches.
	/// </summary>
	private int currentResNumber;
	private List<Resolution> supportedReses;
	
	/// <summary>
	/// Number of one-second countdown steps before an unconfirmed change is reverted.
	/// </summary>
	static int timeToConfirm = 10;
	
	static string lng_title = ClientSQL.GetTranslate("Разрешение экрана");    
	static string lng_ok = ClientSQL.GetTranslate("Ok");    
	static string lng_isWindowed = ClientSQL.GetTranslate("Оконный режим");   
	static string lng_resIsOk = ClientSQL.GetTranslate("Подтвердите что вы видите это сообщение.");
	static string lng_timeToRestore = "\n" + ClientSQL.GetTranslate("Осталось времени") + " ";
	static string lng_seconds =  " " + ClientSQL.GetTranslate("сек") + ".";
	
	public static Rect getPos { 
		// An 800x600 window rectangle centred on the screen.
		get { return  new Rect((Screen.width - 800) * 0.5f, (Screen.height - 600) * 0.5f, 800, 600); }
	}
	
	public VoidFunction OnOk;

    public static MenuResolution Create(GameObject target, int GUIDepth, VoidFunction OkFunc) {
        Engine.GetControll();
        MenuResolution menu = target.AddComponent<MenuResolution>();
        menu.backCursor = Global.cursorCurrent;
        Global.SetCursor( Global.activeObj.curArrow);
        menu.depth = GUIDepth;
        menu.OnOk = OkFunc;
        return menu;
    }
	
	private IEnumerator DestroyMenuAfter(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        DestroyMenu();
    }
	    
    void Start () {
        supportedReses =  SetScreenResolution.GetSupportedResesList();
        print("Supported reses count " + supportedReses.Count);
        resNames = new string[supportedReses.Count];
        int i = 0;
        Resolution curRes = SetScreenResolution.GetCurrentResolution();
        foreach (Resolution res in supportedReses) {
            resNames[i] = res.Print();
            if (SetScreenResolution.IsResEqual(curRes, res))
            {
                currentResNumber = i;
            }
            i++;
		}    
    }
	/// <summary>
	/// Set to false while a confirmation popup is open, which disables every control of the dialog.
	/// </summary>
	private bool isEnabled = true;
    void OnGUI () {
        GUI.skin =  Global.activeObj.gameSkin;
		GUI.depth = depth;
		GUI.enabled = isEnabled;

		if ( Screen.height < 600 ) {
			float scale = Screen.height / 600.0f;
			GUIUtility.ScaleAroundPivot(new Vector2(scale, scale),  new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
		}
		
		Rect pos = getPos;
		
		// Draws the window frame from a region of the GUI atlas, 830x630 in size and starting 15
		// pixels left of the window.
		GUI.DrawTextureWithTexCoords( new Rect(pos.x - 15,  pos.y, 830, 630), Defaults.instance.GUIAtlas, new Rect(0, 0.38476562f, 0.8105469f, 0.6152344f));
		
		MenuGame.GUIDrawWindowName( lng_title,  pos);

		GUI.SetNextControlName("menuClose");
		Rect r = new Rect(pos.x + 800 - 60, pos.y + 23, 40, 40);
		// Closing the window acts the same as pressing OK.
		if (GUI.Button(r, string.Empty, GUI.skin.GetStyle ("Close")) || Joystick.IsButton( r , "menuClose" ) ) 
		{
			OnButtonOk();
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
		}
		
		Rect menuGrid = new Rect(pos.x + 60, pos.y + 120, pos.width - 120, 280);
	    // The column count is ceil(n / 6), so the grid never grows past six rows; for example, 14
	    // modes give 3 columns.
	    int selNum = Joystick.SelectionGrid(menuGrid, currentResNumber, resNames, Mathf.CeilToInt(resNames.Length/6.0f), "resolutions");
	    if (selNum != currentResNumber) {
	        SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
	        // The coroutine starts before SetResolution so that it captures the resolution and
	        // fullscreen flag to restore.
	        StartCoroutine(ConfirmNewRes(GUI.depth - 1, SetScreenResolution.GetCurrentResolution(), Screen.fullScreen));
	        Screen.SetResolution(supportedReses[selNum].width, supportedReses[selNum].height, Screen.fullScreen);
	        currentResNumber = selNum;
	    }
        
		GUIStyle label = GUI.skin.GetStyle("MenuLabel");
		float labelW;
		// Both out parameters write to labelW, so it ends up holding the maximum width.
		label.CalcMinMaxWidth( new GUIContent(lng_isWindowed), out labelW, out labelW);
		
		
		// Centres the label, a 20-pixel gap and the 40-pixel toggle as a single group.
		r = new Rect((Screen.width - labelW - 20 - 40) * 0.5f,  pos.y + 450, labelW, 64);
		GUI.Label(r, lng_isWindowed, label);
		
		r = new Rect(r.xMax + 20, r.y - 12, 40, 40);
		GUI.SetNextControlName("resWindowed");
		// A click makes the returned toggle state differ from the current windowed state. The
		// sound is chosen from the state before the switch.
		if ( (! Screen.fullScreen)  != GUI.Toggle(r, !Screen.fullScreen, string.Empty ) ||  Joystick.IsButton( r , "resWindowed" )  ) {
		    if ( ! Screen.fullScreen) SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
		    else SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
		    StartCoroutine(ConfirmNewRes(GUI.depth - 1, SetScreenResolution.GetCurrentResolution(), Screen.fullScreen));
			ChangeFullScreen();
		}
		
		pos = new Rect(pos.x + 270,  pos.y + 517, 260, 40);
		
	    GUI.SetNextControlName("resOk");
	    if( GUI.Button(pos, lng_ok, GUI.skin.GetStyle ("ButtonGreen")) ||  Joystick.IsButton( pos , "resOk" ) ) {
	        OnButtonOk();
	    }
	}
    
	void ChangeFullScreen() 
	{
		// A supported current mode keeps its size while fullscreen is flipped. Otherwise the size
		// from Screen.currentResolution is used, and the selected row moves to that mode if it is
		// listed.
		Resolution actualRes = SetScreenResolution.GetCurrentResolution();
		bool foundRes = false;	
		foreach ( Resolution res in supportedReses ) {
	        if ( SetScreenResolution.IsResEqual(res, actualRes ) ) {
				Screen.SetResolution( actualRes.width,  actualRes.height, ! Screen.fullScreen );
	            foundRes = true;
				break;
	        }
	    }
	    if (!foundRes) {
	        int i = 0;
	        foreach ( Resolution r in supportedReses ) {
	            if ( SetScreenResolution.IsResEqual(r, Screen.currentResolution ) ) {
	                currentResNumber = i; 
					break;
	            }
	            i++;
	        }
	        Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, ! Screen.fullScreen );
	    }
	}
	
	
	private IEnumerator ConfirmNewRes(int guiDepth, Resolution prevRes, bool isPrevFullScreen) {
	    isEnabled = false;
	    // Confirming only re-enables the dialog. Cancelling restores the previous size and
	    // fullscreen flag, and IndexOf returning −1 falls back to row 0.
	    MenuConfirm confirm = MenuConfirm.Create(lng_resIsOk, lng_ok, gameObject, guiDepth, 
			    new VoidFunction(() => 
			    { 
			isEnabled = true; 
		}),  new VoidFunction(() => {
			    Screen.SetResolution(prevRes.width, prevRes.height, isPrevFullScreen);
			    currentResNumber = Math.Max(0, supportedReses.IndexOf(prevRes));
			    isEnabled = true;
		}));
	    
	    int times = 0;
	    // The loop stops once the popup is destroyed or after timeToConfirm steps, with the
	    // message counting down 10, 9 … 1.
	    while (confirm && times < timeToConfirm) {
	        confirm.msg = lng_resIsOk + lng_timeToRestore + (timeToConfirm - times) + lng_seconds;
	        times++;
	        // WaitForSeconds runs on scaled time, so waiting Time.timeScale seconds lasts about
	        // one real second.
	        yield return new WaitForSeconds(Time.timeScale);
	    }
	    // When the countdown runs out, cancel is triggered, which reverts the change.
	    if (confirm) confirm.buttonCancel();
	}
	

    void OnButtonOk() {
    	SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
        DestroyMenu();
        // The dialog is torn down before the callback runs; OnOk must be set, as Create does.
        OnOk.Invoke();
    }
	
	void Update() {
		if(Input.GetButtonDown("JoystickStart") || Input.GetKeyDown("space") || Input.GetButtonDown("Menu") ) {
			OnButtonOk();
		}
	}
	
	virtual protected void DestroyMenu() {
        Engine.FreeControll();
        // Restores the cursor that was saved in Create.
        Global.SetCursor( backCursor );
        Destroy(this);
    }
}
