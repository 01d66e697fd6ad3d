/*
 * A modal confirm and cancel dialog that is added as a component onto a target GameObject. Create
 * takes control from Engine and stores the text, styles and callbacks. OnGUI draws a centred
 * 320x240 box each pass, and Update maps Space or JoystickStart to confirm and the Menu button to
 * cancel. Either choice frees control and destroys the component, then invokes its callback.
 */
using UnityEngine;
public class MenuConfirm : MonoBehaviour
{

    private GUIContent msgContent;

	#region public свойства

	/// <summary>
	/// Reads and writes msgContent, which Create sets up, so Create must run before msg is used.
	/// </summary>
	public string msg
	{
		get { return msgContent.text;}
		set { msgContent.text = value; }
	}
	
	public string btnConfimText;
	public string btnCancelText;
	public int depth;
	public VoidFunction OnConfirm;
	public VoidFunction OnCancel;
	public GUIStyle styleConfim;
	public GUIStyle styleCancel;
	
	#endregion

	/// <summary>
	/// These are static fields, so each translation is looked up once per run rather than once per
	/// dialog.
	/// </summary>
	private static string lng_confirm = ClientSQL.GetTranslate("Подтверждение");
	private static string lng_cancel = ClientSQL.GetTranslate("Отмена");

    #region Create()

	/// <summary>
	/// Создает объект подтверждения действия.
	/// </summary>
	/// <param name="target">The target.</param>
	/// <param name="GUIDepth">GUI depth.</param>
	/// <param name="ConfirmFunc">Subscribtion for confirm button pressed.</param>
    /// <param name="CancelFunc">The cancel func.</param>
	public static MenuConfirm Create(string message, string confirmBtnText, GameObject target, int GUIDepth, VoidFunction ConfirmFunc, VoidFunction CancelFunc)
	{
		// Uses the translated cancel text, ButtonRed for confirm and ButtonGreen for cancel.
		return Create(message, confirmBtnText, lng_cancel, target, GUIDepth, 
		              Defaults.instance.gameSkin.GetStyle("ButtonRed"), ConfirmFunc,
					  Defaults.instance.gameSkin.GetStyle("ButtonGreen"), CancelFunc);
	}

	public static MenuConfirm Create(string message, string confirmBtnText, string cancelBtnText, GameObject target, int GUIDepth,
	                                 GUIStyle styleConfirm, VoidFunction ConfirmFunc,
	                                 GUIStyle styleCancel, VoidFunction CancelFunc)
	{
		// Control is taken before the component is added. DestroyMenu frees it, so each dialog has
		// to end through confirm or cancel to keep the two calls paired.
		Engine.GetControll();
		
		MenuConfirm mc = target.AddComponent<MenuConfirm>();
		mc.msgContent = new GUIContent(message);
		mc.btnConfimText = confirmBtnText;
		mc.btnCancelText = cancelBtnText;
		mc.depth = GUIDepth;
		mc.styleConfim = styleConfirm;
		mc.OnConfirm = ConfirmFunc;
		mc.styleCancel = styleCancel;
		mc.OnCancel = CancelFunc;
		
		return mc;		
	}

    #endregion

    void Update()
    {
        if (Input.GetButtonDown("JoystickStart") || Input.GetKeyDown(KeyCode.Space))
        {
            ButtonConfim();
        }
		if (Input.GetButtonDown("Menu"))
		{
			buttonCancel();
		}
    }
	void OnGUI()
	{
		GUI.skin = Global.activeObj.gameSkin;
		GUI.depth = depth;

        Rect drawRect = new Rect((Screen.width - 320)*0.5f, (Screen.height - 240)*0.5f, 320, 240);
        Joystick.SetBox(drawRect);
		GUI.Box(drawRect, lng_confirm);
		// линия
        Rect rt = new Rect(drawRect.x + 32, drawRect.y + 54, drawRect.width - 64, 2);
		GUI.Toggle(rt, true, string.Empty, GUI.skin.GetStyle("ExpProgress"));
		// текст
		rt.y = drawRect.y + 115 - GUI.skin.label.CalcHeight(msgContent, rt.width)*0.5f;
		rt.height = drawRect.height;
		GUI.Label(rt, msg);
		// кнопки
		rt.width = 120;
		rt.height = 40;
		rt.y = drawRect.y + 170;
		// The control names are built from the button text, so Joystick.IsButton can find each
		// button.
		GUI.SetNextControlName("confirm" + btnConfimText);
        if (GUI.Button(rt, btnConfimText, styleConfim) || Joystick.IsButton(rt, "confirm" + btnConfimText))
            ButtonConfim();
		// Cancel sits 136 pixels to the right: the 120-wide confirm button plus a 16 pixel gap.
		rt.x += 136;
		GUI.SetNextControlName("confirm" + btnCancelText);
        if (GUI.Button(rt, btnCancelText, styleCancel) || Joystick.IsButton(rt, "confirm" + btnCancelText))
			buttonCancel();
	}

	void ButtonConfim()
	{
		// Closing comes first, so Engine control is already released when OnConfirm runs.
		DestroyMenu();
		OnConfirm();
		SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
	}

	public void buttonCancel()
	{
		DestroyMenu();
		OnCancel();
		SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
	}
	
	void DestroyMenu()
	{
		Engine.FreeControll();
		// чтоб при ESC не открывалась оба меню
		Destroy(this);
	}
}
