/*
 * A message box with a single OK button, added to a target GameObject by Create. Create takes
 * control and swaps in the arrow cursor, remembering the previous one. Confirming by the button,
 * Space, JoystickStart or Menu destroys the box, restores control and the cursor, and then calls
 * OnOk. CreateForTime closes the box after a delay without calling OnOk.
 */
using UnityEngine;
using System.Collections;

public class MenuInfo : MonoBehaviour
{
	/// <summary>
	/// Static initializers run before instance ones, so lng_msg is already translated here.
	/// </summary>
	protected string lng_title=lng_msg;
	static string lng_msg = ClientSQL.GetTranslate("Сообщение");
	static string lng_ok = ClientSQL.GetTranslate("Ok");
	protected GUIContent msgContent;
    private Texture2D backCursor;
	public int depth;
	public VoidFunction OnOk;
	
	public string msg
	{
		get { return msgContent.text; }
		set { msgContent.text = value; }
	}

    public static Rect getPos
    {
        get { return new Rect((Screen.width - 320) * 0.5f, (Screen.height - 240) * 0.5f, 320f, 240f); }
    }

	public static MenuInfo Create(string message, GameObject target, int GUIDepth,
									VoidFunction OkFunc)
	{
        Engine.GetControll();

        MenuInfo menu=target.AddComponent<MenuInfo>();

        // The current cursor is kept so DestroyMenu can put it back.
        menu.backCursor = Global.cursorCurrent;
        Global.SetCursor(Global.activeObj.curArrow);

		menu.msgContent = new GUIContent(message);
		menu.depth = GUIDepth;
		menu.OnOk = OkFunc;
		return menu;
	}

	public static void CreateForTime(string message, float showTime, int GUIDepth)
	{
        MenuInfo menu = Create(message, Global.activeObj.gameObject, GUIDepth, delegate { return; });
		menu.StartCoroutine(menu.DestroyMenuAfter(showTime));
	}

	IEnumerator DestroyMenuAfter(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		DestroyMenu();
	}

	protected virtual void OnGUI()
	{
		GUI.skin = Global.activeObj.gameSkin;
		GUI.depth = depth;
		Rect pos = getPos;
		Joystick.SetBox(pos);
		GUI.Box(pos, lng_title);
		Rect r = new Rect(pos.x + 32f, pos.y + 54f, pos.width - 64f, 2f);
		GUI.Toggle(r, true, string.Empty, GUI.skin.GetStyle("ExpProgress"));
		
		// Centres the text on pos.y + 115. For example, a label 40 high starts at pos.y + 95.
		r.y = pos.y + 115f - GUI.skin.label.CalcHeight(msgContent, r.width) * 0.5f;
		r.height = pos.height;

		GUI.Label(r, msg);

		r.height = 40f;
		r.y = pos.y + 170f;
        GUI.SetNextControlName("info" + lng_ok);
        if (GUI.Button(r, lng_ok, GUI.skin.GetStyle("ButtonGreen")) ||
            Joystick.IsButton(r, "info" + lng_ok))
            OnButtonOk();
    }

    /// <summary>
    /// DestroyMenu runs before OnOk, so control and the cursor are already restored when the
    /// callback opens another menu.
    /// </summary>
    private void OnButtonOk()
	{
		SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
		DestroyMenu();
		OnOk();
	}

	private void Update()
	{
		// Keyboard and pad shortcuts are checked every frame in Update, separately from OnGUI.
		if (Input.GetButtonDown("JoystickStart") || Input.GetKeyDown(KeyCode.Space) 
			|| Input.GetButtonDown("Menu"))
			OnButtonOk();
	}

	protected virtual void DestroyMenu()
	{
        Engine.FreeControll();
        Global.SetCursor(backCursor);
		Destroy(this);
	}
}
