/*
 * A modal feedback form with a note area, an email field and three buttons: send, activate a code
 * and cancel. Sending goes through Mailer.SendMessage, and when that returns false ButtonSaveNote
 * appends the note to a local text file instead. Activation passes the note text and the email to
 * Awards.InputCode, and a failed code locks the form until the error box is dismissed. The fields
 * are static, so a half-written note and the email stay in place between openings of the form. It
 * inherits MenuGame's layout values but replaces its Start, OnGUI and CloseMenu.
 */
using UnityEngine;

public class MenuFeedback : MenuGame
{
	static string feedbackFileName = "feedback.txt";
	static bool isSended = true;
	static string noteText = string.Empty;
	static int messageGUIDepth = 1;
	static string email = string.Empty;
	static bool isEmailClick = false;
	/// <summary>
	/// Feeds GUI.enabled each frame and is false only while the wrong-code message is open.
	/// </summary>
	static bool isEnabled=true;

	static string lng_cancel = ClientSQL.GetTranslate("Отмена");
	static string lng_code = ClientSQL.GetTranslate("Активировать");
	static string lng_send = ClientSQL.GetTranslate("Отправить");
	static string lng_noteSended = ClientSQL.GetTranslate("Сообщение отправлено. Спасибо за Ваш отзыв!");
	static string lng_noteSaved = ClientSQL.GetTranslate("Отзыв добавлен в файл")+" "+feedbackFileName;
	static string lng_noteBlank = ClientSQL.GetTranslate("Хотите отправить пустое сообщение? Напишите хотя бы пару строк для разработчиков!");
	static string lng_wrongCode = ClientSQL.GetTranslate("Ошибка активации! Неправильный текст или e-mail!");

	/// <summary>
	/// Does not call base.Start, so there is no pause, no portrait and no resize subscription. The
	/// placeholder goes into the email field only when the field is empty, which keeps an address
	/// typed earlier.
	/// </summary>
	protected override void Start()
	{
		Engine.GetControll();
		Engine.isShowNoteForm = true;
		if (email == string.Empty) email = ClientSQL.GetTranslate("Напишите email, чтобы получать новости.");
		isEnabled=true;
	}

	protected override void OnGUI()
	{
		GUI.depth = 2;
		GUI.skin = Global.activeObj.gameSkin;
		GUI.enabled = isEnabled;
		if (Screen.height < 600)
		{
			// For example, at a height of 480 the scale is 0.8 around the screen centre, so the
			// 640x480 window still fits.
			float sc = (float)Screen.height / 600;
			GUIUtility.ScaleAroundPivot(new Vector2(sc, sc), new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
		}

		Rect pos = new Rect(Screen.width * 0.5f - 320f, Screen.height * 0.5f - 240f, 640f, 480f);
		GUI.Box(pos, string.Empty, GUI.skin.window);
		
		pos = new Rect(pos.x + 20f, pos.y + 20f,
						pos.width - 40f, pos.height - 100f);
		noteText = GUI.TextArea(pos, noteText);
		pos.y += pos.height + 20f;
		
		pos.height = 40f;
		email = StringUtils.getFileName(GUI.TextField(pos, email));
		Event ev = Event.current;
		// After the TextField handles a click its event type becomes Used. This is how a first
		// click inside the field is caught and the placeholder cleared. isEmailClick then marks
		// the email as typed by the player.
		if (ev.type == EventType.Used && !isEmailClick && pos.Contains(ev.mousePosition))
		{
			email = string.Empty;
			isEmailClick = true;
		}

		if (ev.isKey && ev.keyCode == KeyCode.Escape)
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			CloseMenu();
		}

		pos.y += pos.height + 20f;

		// The inner width is 600, so each of the three buttons is (600 - 40) * 0.33 = 184.8 wide.
		// With two 20-pixel gaps the row takes 594.4.
		pos.width = (pos.width - 40f) * 0.33f;
		GUI.SetNextControlName("feedback" + lng_send);
		if (GUI.Button(pos, lng_send, GUI.skin.GetStyle("ButtonGreen")) ||
			Joystick.IsButton(pos, "feedback" + lng_send))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			// An empty note counts as blank unless the player really typed an email. Confirming
			// the warning still sends, and declining does nothing.
			if (noteText == string.Empty && (email == string.Empty || isEmailClick == false))
				MenuConfirm.Create(lng_noteBlank, lng_send, this.gameObject, GUI.depth - 1, ButtonSendNote, delegate { return; });
			else
			{
				ButtonSendNote();
			}
		}
		
		pos.x += pos.width + 20f;

		GUI.SetNextControlName("feedback" + lng_code);
		if (GUI.Button(pos, lng_code) || Joystick.IsButton(pos, "feedback" + lng_code))
		{
			// The code is read from the note text together with the email. The form closes before
			// the award is granted.
			Awards.Backer awardedBacker = Awards.InputCode(noteText, email);
			if (awardedBacker != null)
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				CloseMenu();
				Awards.AwardTo(awardedBacker);
			}
			else
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
				// The info box's OK delegate sets isEnabled back to true and so unlocks the form.
				isEnabled=false;
				MenuInfo.Create(lng_wrongCode, this.gameObject, 0, delegate { isEnabled=true; });
			}
		}

		pos.x += pos.width + 20f;
		
		GUI.SetNextControlName("feedback" + lng_cancel);
		if (GUI.Button(pos, lng_cancel, GUI.skin.GetStyle("ButtonRed")) ||
			Joystick.IsButton(pos, "feedback" + lng_cancel))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonUndo);
			CloseMenu();
		}
	}

	private void ButtonSaveNote()
	{
		// Creates the file with a two-language header on the first save and appends on later
		// saves, always as UTF-8. The relative name resolves against the process working
		// directory.
		System.IO.StreamWriter file;
		try
		{
			if (!System.IO.File.Exists(feedbackFileName))
			{
				file = new System.IO.StreamWriter(feedbackFileName, false, System.Text.Encoding.UTF8);
				file.WriteLine("Send your notes to our email address: " + ClientSQL.GetConfigParam("mail"));
				file.WriteLine("Thank you for your feedback!");
				file.WriteLine();
				file.WriteLine("Отправте ваши заметки на наш электронный адресс: " + ClientSQL.GetConfigParam("mail"));
				file.WriteLine("Спасибо за ваш отзыв!");
			}
			else
				file = new System.IO.StreamWriter(feedbackFileName, true, System.Text.Encoding.UTF8);
			
			// Each record holds the subject line, the translated level name, the turn counters
			// with the difficulty, and then the raw note.
			file.WriteLine("\n\n" + GetNoteSubj());
			file.WriteLine(ClientSQL.GetTranslate(Application.loadedLevelName));
			file.WriteLine("froward_{0} turn_{1} difficult_{2}",
							Engine.forwardTurnNumber, Engine.turnNumber, Global.difficultLevel);
			file.Write(noteText);
			file.Flush();
			file.Close();
			
			// The message is attached to Global.activeObj rather than to this form, so it is not
			// tied to the form's lifetime.
			MenuInfo.Create(lng_noteSaved, Global.activeObj.gameObject, messageGUIDepth, delegate { return; });
		}
		catch (System.Exception ex)
		{
			MenuInfo.Create(ex.Message, Global.activeObj.gameObject, messageGUIDepth, delegate { return; });
		}
		// The note is cleared whether or not the write succeeded. On an error the exception text
		// is all that is left.
		noteText = string.Empty;
	}

	private void ButtonSendNote()
	{
		// The mail body carries the same level, turn and difficulty data as the file record, plus
		// the sender email.
		isSended = Mailer.SendMessage(GetNoteSubj(), ClientSQL.GetTranslate(Application.loadedLevelName) +
							" forward_" + Engine.forwardTurnNumber + " turn_" + Engine.turnNumber +
							" difficult_" + Global.difficultLevel + "\n" + noteText + "\nsender email: " + email);
		// After a failed send the note is saved locally and the form stays open. A successful send
		// clears the note and closes the form.
		if (isSended == false)
			ButtonSaveNote();
		else
		{
			noteText = string.Empty;
			MenuInfo.Create(lng_noteSended, Global.activeObj.gameObject, messageGUIDepth, delegate { return; });
			
			CloseMenu();
		}
	}

	private string GetNoteSubj()
	{
		return Global.profile + " game version " + Global.buildVersion;
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so gameObject can still be read after
	/// DestroyMenu. Over the game scene the Engine flag is cleared; otherwise the host Menu's GUI
	/// is shown again.
	/// </summary>
	public override void CloseMenu()
	{
		DestroyMenu();
		if (this.gameObject.GetComponent<Engine>())
			Engine.isShowNoteForm = false;
		else this.gameObject.GetComponent<Menu>().isShowGUI = true;
	}

	void DestroyMenu()
	{
		Engine.FreeControll();
		Destroy(this);
	}
}
