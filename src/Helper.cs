/*
 * Queues dialogue messages and shows them one at a time between two film strips, typing each out
 * letter by letter with voice sounds, next to a 3D portrait of the speaker and, for helper
 * messages, a bat that flies in and out. The static OnMessageIncome pushes each message and its
 * flags into five parallel queues on activeHelper. The first message takes control from Engine,
 * attaches drawing and key checks to the OnGui and OnUpdate delegates, builds the film panels and
 * calls NextMessage. A click, Return or the Wait button first completes the text and then closes
 * the message, which either advances the queue or unhooks everything and hands control back after
 * a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using GUI3D;
using UnityEngine;

public class Helper : MonoBehaviour
{
	/// <summary>
	/// True while a message is open: NextMessage sets activeMessage and only HideHelper clears it.
	/// </summary>
	public bool isHelperShowing
	{
		get
		{
			return this.activeMessage != null;
		}
	}

	/// <summary>
	/// Each Awake overwrites activeHelper, so the static OnMessageIncome reaches the Helper that
	/// woke last. The three unlit transparent materials wrap the film textures and the portrait
	/// backdrop for GUI3DPanel.
	/// </summary>
	private void Awake()
	{
		Helper.activeHelper = this;
		this.matBottom = new Material(Shader.Find("Unlit/Transparent"));
		this.matBottom.mainTexture = this.filmBottom;
		this.matTop = new Material(Shader.Find("Unlit/Transparent"));
		this.matTop.mainTexture = this.filmTop;
		this.matObjBack = new Material(Shader.Find("Unlit/Transparent"));
		this.matObjBack.mainTexture = this.objectBackground;
	}

	private void Start()
	{
		base.transform.localRotation = Quaternion.LookRotation(new Vector3(1f, 0f, 0f) - base.transform.localPosition);
		// Bat poses on layer 1 override the flying loop on layer 0, which keeps flapping
		// underneath. Starting AniBatDepart at 0.9 with ClampForever parks the bat in its
		// departure end pose before any message arrives.
		base.animation["AniBatDepart"].layer = 1;
		base.animation["AniBatArrive"].layer = 1;
		base.animation["AniBatWaiting"].layer = 1;
		base.animation["ani_bat_fly"].layer = 0;
		base.animation.Play("ani_bat_fly");
		base.animation["AniBatDepart"].wrapMode = WrapMode.ClampForever;
		base.animation["AniBatDepart"].normalizedTime = 0.9f;
		base.animation.Play("AniBatDepart", PlayMode.StopSameLayer);
	}

	private void OnGUI()
	{
		// Both Unity callbacks forward to delegates, which stay Global.NoAction until AddMessage
		// attaches the film drawing and key checks. HideHelper detaches them again.
		this.OnGui();
	}

	private void Update()
	{
		this.OnUpdate();
	}

	private void GUIDrawFilm()
	{
		GUI.depth = 3;
		GUI.skin = Global.activeObj.gameSkin;
		// The height is measured on the full message, so the box does not grow while letters
		// appear. With a 1280-pixel screen the left box starts at 640 - 490 + 200 = 350, and the
		// right one starts at 640 + 490 - 200 - 750 = 180.
		Rect position = new Rect(Screen.width * 0.5f - 490f + Helper.unitSize, 20f, 750f, GUI.skin.GetStyle("HelperText").CalcHeight(this.contFullMessage, 750f));
		if (!this.isEnemySpeech || this.isActiveByHelper)
		{
			// Only enemy speech without the helper stays at the top. Every other box sits 80
			// pixels above the screen bottom.
			position.y = Screen.height - 80 - position.height;
		}
		if (this.isRight)
		{
			position.x = Screen.width * 0.5f + 490f - Helper.unitSize - position.width;
		}
		if (GUI.Button(position, this.displayString, GUI.skin.GetStyle("HelperText")))
		{
			this.OnButtonPress();
		}
		// The Next button is centred on the text box and overlaps its lower edge by 70% of the
		// button height.
		if (GUI.Button(new Rect(position.x + (position.width - Helper.buttonSize.x) * 0.5f, position.y + position.height - Helper.buttonSize.y * 0.7f, Helper.buttonSize.x, Helper.buttonSize.y), Helper.lng_next, GUI.skin.GetStyle("ButtonGreen")))
		{
			this.OnButtonPress();
		}
	}

	/// <summary>
	/// The five queues must stay in step, because NextMessage dequeues one entry from each of them.
	/// Later messages simply wait while one is showing.
	/// </summary>
	private void AddMessage(string newMessage, Transform messageObject, bool isHelperMsg, bool isShowArrowsOrEnemy, bool isRightMessage)
	{
		this.messages.Enqueue(newMessage);
		this.objects3D.Enqueue(messageObject);
		this.isByHelper.Enqueue(isHelperMsg);
		this.isArrows.Enqueue(isShowArrowsOrEnemy);
		this.isFromRight.Enqueue(isRightMessage);
		if (this.activeMessage == null)
		{
			Engine.GetControll();
			Engine.isShowGUI = false;
			this.OnGui += this.GUIDrawFilm;
			this.OnUpdate += this.CheckKeyPress;
			// Bottom film is 140 pixels tall; the top one takes filmTop's height. Both reach one
			// pixel past each screen side.
			this.panelBottom = new GUI3DPanel(new Rect(-1f, Screen.height - 140, Screen.width + 2, 141f), 8f, this.matBottom);
			this.panelTop = new GUI3DPanel(new Rect(-1f, -1f, Screen.width + 2, this.filmTop.height), 8f, this.matTop);
			this.NextMessage();
		}
	}

	private void StartPlayFlapSound()
	{
		base.audio.volume = SoundMaster.EffectsVolume;
		// PlayWingSound calls this delegate. ShowsHelperDepart sets it back to NoAction.
		this.OnPlayBatWing = new VoidFunction(delegate()
		{
			base.audio.PlayOneShot(this.soundBatWing);
		});
		this.SetBatAnimationSpeed(1);
	}

	private void UpdateBatAnimationSpeed(TimePoint timePoint)
	{
		// The integer field i of the time point becomes the fly animation speed.
		this.SetBatAnimationSpeed(timePoint.i);
	}

	public void SetBatAnimationSpeed(int newSpeed)
	{
		base.animation["ani_bat_fly"].speed = newSpeed;
	}

	private void NextMessage()
	{
		// The previous message's text coroutine is stopped so it does not type into this one.
		base.StopCoroutine("UpdateDisplayText");
		// The caller must ensure the queue is non-empty. AddMessage has just enqueued, and
		// CloseActiveMessage checks Count.
		this.activeMessage = this.messages.Dequeue();
		// The extra newline makes the measured box one line taller than the text.
		this.contFullMessage.text = this.activeMessage + "\n";
		this.displayString = string.Empty;
		bool isHelperMessage = this.isByHelper.Dequeue();
		Transform messageObject = this.objects3D.Dequeue();
		this.isEnemySpeech = this.isArrows.Dequeue();
		this.isRight = this.isFromRight.Dequeue();
		if (isHelperMessage)
		{
			// If the bat is already shown, typing starts at once. Otherwise the text waits 0.7 s
			// while the bat plays its arrival with a fast flap.
			if (this.isActiveByHelper)
			{
				base.StartCoroutine("UpdateDisplayText", 0f);
			}
			else
			{
				base.StartCoroutine("UpdateDisplayText", 0.7f);
				this.SetBatAnimationSpeed(5);
				base.animation.CrossFade("AniBatArrive", 0.1f);
				base.animation.PlayQueued("AniBatWaiting");
				SoundMaster.PlayEffectAfter(0f, this.soundBatMoveIn, base.transform.position);
			}
			this.isActiveByHelper = true;
			if (messageObject)
			{
				// The portrait is a square with sides equal to a quarter of the screen height,
				// centred horizontally and raised 100 pixels. For 1920x1080 that gives side 270, x
				// 825 and y 1080 * 0.75 * 0.5 - 100 = 305.
				this.active3DObj = new GUI3DObject(messageObject, new Rect((Screen.width - Screen.height * Helper.objectScreenSize) * 0.5f, Screen.height * (1f - Helper.objectScreenSize) * 0.5f - 100f, Screen.height * Helper.objectScreenSize, Screen.height * Helper.objectScreenSize), AlignmentTypes.LowerCenter, 3f);
				this.active3DObj.transform.gameObject.AddComponent<Rotator>().axis = new Vector3(0f, 0f, -1f);
				this.active3DObj.transform.Rotate(new Vector3(-15f, 0f, -15f), Space.Self);
				Vector3 center = Screen.WorldToScreenPoint(this.active3DObj.transform.renderer.bounds.center);
				// The backdrop is twice the portrait size, centred on its renderer. The y value is
				// flipped with Screen.height - center.y to match GUI rectangles.
				Rect position = new Rect(center.x - Helper.objectScreenSize * Screen.height, Screen.height - center.y - Helper.objectScreenSize * Screen.height, 2f * Helper.objectScreenSize * Screen.height, 2f * Helper.objectScreenSize * Screen.height);
				this.obj3DBackground = new GUI3DPanel(position, 7f, this.matObjBack);
				if (this.isEnemySpeech)
				{
					// Parenting to the camera first makes localRotation copy the prefab's rotation
					// relative to the camera. Reparenting to the portrait then makes the arrows
					// follow it.
					Transform arrows = UnityEngine.Object.Instantiate(this.effectRedArrows) as Transform;
					arrows.parent = Camera.main.transform;
					arrows.position = this.active3DObj.transform.renderer.bounds.center;
					arrows.localRotation = this.effectRedArrows.rotation;
					arrows.localScale = this.active3DObj.transform.localScale;
					arrows.parent = this.active3DObj.transform;
				}
			}
			else
			{
				this.active3DObj = null;
			}
		}
		else
		{
			if (this.isActiveByHelper)
			{
				// A bat left over from a helper message departs, and the text waits 0.5 s for
				// that.
				base.StartCoroutine("UpdateDisplayText", 0.5f);
				this.ShowsHelperDepart();
			}
			else
			{
				base.StartCoroutine("UpdateDisplayText", 0f);
			}
			this.isActiveByHelper = false;
			if (messageObject)
			{
				// Unit portraits are 200-pixel squares at the edges of a 1024-wide centred area.
				// They sit at the top for enemy speech and at the bottom otherwise. Right speakers
				// are mirrored, and the y tilt scales with aspect: ±3 * 16 / 9 ≈ ±5.33.
				Rect rect = new Rect(Screen.width * 0.5f - 512f, 10f, Helper.unitSize, Helper.unitSize);
				Vector3 tilt = new Vector3(-18f, 0f, -30f);
				if (!this.isEnemySpeech)
				{
					rect.y = Screen.height - Helper.unitSize;
					tilt.x = 5f;
				}
				else if (this.isRight)
				{
					tilt.y = -3f * Screen.width / Screen.height;
				}
				else
				{
					tilt.y = 3f * Screen.width / Screen.height;
				}
				if (this.isRight)
				{
					rect.x = Screen.width * 0.5f + 512f - Helper.unitSize;
					tilt.z = 30f;
				}
				this.active3DObj = new GUI3DObject(messageObject, rect, AlignmentTypes.LowerCenter, 3f);
				if (!Global.isHealthBars)
				{
					// With health bars off, every child material is tinted white.
					foreach (Renderer renderer in this.active3DObj.transform.GetComponentsInChildren<Renderer>())
					{
						renderer.material.color = Color.white;
					}
				}
				foreach (ParticleSystem particleSystem in this.active3DObj.transform.GetComponentsInChildren<ParticleSystem>())
				{
					particleSystem.gameObject.SetActive(false);
				}
				SkinnedMeshRenderer skinnedMesh = this.active3DObj.transform.GetComponentInChildren<SkinnedMeshRenderer>();
				if (skinnedMesh)
				{
					// The height comes from the source object's mesh depth. A depth of 2 gives 200
					// / 2 * 2 = 200 and y = 200 - 200 + 10 = 10. The backdrop then becomes a
					// 600-pixel square that starts one unit left of the portrait and above the
					// screen top.
					this.active3DObj.transform.animation.Play("aniWait");
					this.active3DObj.transform.Rotate(new Vector3(0f, tilt.z, 0f), Space.Self);
					this.active3DObj.transform.Rotate(new Vector3(tilt.x * 2f, 0f, 0f), Space.World);
					skinnedMesh = messageObject.GetComponentInChildren<SkinnedMeshRenderer>();
					rect.height = Helper.unitSize / skinnedMesh.bounds.size.z * 2f;
					rect.y = Helper.unitSize - rect.height + 10f;
					this.active3DObj.position = rect;
					rect = new Rect(rect.x - Helper.unitSize, -Helper.unitSize, 3f * Helper.unitSize, 3f * Helper.unitSize);
				}
				else
				{
					this.active3DObj.transform.Rotate(tilt, Space.Self);
					Vector3 size = messageObject.renderer.bounds.size;
					// Taller enemy objects are pushed down: a height of 1.5 gives y = 200 * 0.5 +
					// 10 = 110.
					if (this.isEnemySpeech && size.y > 1f)
					{
						rect.y = Helper.unitSize * (size.y - 1f) + 10f;
						this.active3DObj.position = rect;
					}
					Vector3 center = Screen.WorldToScreenPoint(this.active3DObj.transform.renderer.bounds.center);
					rect = new Rect(center.x - Helper.unitSize, Screen.height - center.y - Helper.unitSize, 2f * Helper.unitSize, 2f * Helper.unitSize);
				}
				this.obj3DBackground = new GUI3DPanel(rect, 7f, this.matObjBack);
				if (this.active3DObj.transform.animation && this.active3DObj.transform.animation["aniWait"])
				{
					// The portrait goes inside a wrapper turned 90° about x, so aniWait plays with
					// that extra orientation.
					GameObject wrapper = new GameObject("tempFromHelperCS");
					wrapper.transform.parent = this.active3DObj.transform.parent;
					wrapper.transform.localPosition = this.active3DObj.transform.localPosition;
					wrapper.transform.localRotation = this.active3DObj.transform.localRotation;
					wrapper.transform.Rotate(new Vector3(90f, 0f, 0f), Space.Self);
					wrapper.transform.localScale = this.active3DObj.transform.localScale;
					this.active3DObj.transform.parent = wrapper.transform;
					this.active3DObj.transform.animation.Play("aniWait");
				}
			}
			else
			{
				this.active3DObj = null;
				this.obj3DBackground = null;
			}
		}
	}

	/// <summary>
	/// After afterTime the method appends one character per step. It stops once the full text
	/// shows, including when OnButtonPress jumps ahead, or when activeMessage is cleared.
	/// PlayVoises runs only for the helper or for right-side speech that is not enemy speech.
	/// </summary>
	public IEnumerator UpdateDisplayText(float afterTime)
	{
		yield return new WaitForSeconds(afterTime);
		base.StopCoroutine("PlayVoises");
		if (this.isActiveByHelper || (!this.isEnemySpeech && this.isRight))
		{
			base.StartCoroutine("PlayVoises");
		}
		// Starting at -1 gives the first letter count 0. Enemy speech without the helper plays a
		// voice on counts 1, 3, 4 and 6 of each 7. A space resets the count to 0, so the next
		// letter speaks.
		int count = -1;
		Vector3 pos = base.transform.position;
		AudioClip[] soundUnitVoises = (!this.isRight) ? Defaults.instance.soundsEnemy2 : Defaults.instance.soundsEnemy1;
		while (this.activeMessage != null && this.displayString.Length < this.activeMessage.Length)
		{
			char letter = this.activeMessage[this.displayString.Length];
			this.displayString += letter;
			count++;
			Global.SetCursor(Global.activeObj.curArrow);
			if (!this.isActiveByHelper && this.isEnemySpeech && letter != ' ')
			{
				if (count % 7 == 1 || count % 7 == 3 || count % 7 == 4 || count % 7 == 6)
				{
					SoundMaster.PlayEffectAfter(0f, soundUnitVoises[UnityEngine.Random.Range(0, soundUnitVoises.Length)], pos);
				}
			}
			else
			{
				count = 0;
			}
			// Sentence ends pause for five letter times, and commas and full stops for two.
			if (letter == '?' || letter == '!')
			{
				yield return new WaitForSeconds(ComicsTextDraw.letterWaitTime * 5f);
			}
			else if (letter == ',' || letter == '.')
			{
				yield return new WaitForSeconds(ComicsTextDraw.letterWaitTime * 2f);
			}
			else
			{
				yield return new WaitForSeconds(ComicsTextDraw.letterWaitTime);
			}
		}
		yield break;
	}

	private IEnumerator PlayVoises()
	{
		// Voices cycle in order from a random start, and each wait lasts one clip length. The
		// array must not be empty, because element 0 is read.
		AudioClip[] voises = (!this.isActiveByHelper) ? Defaults.instance.soundsHero : Defaults.instance.soundsHelper;
		AudioClip voise = voises[0];
		Vector3 pos = base.transform.position;
		int i = UnityEngine.Random.Range(0, voises.Length);
		char[] stopChars = new char[]
		{
			'?',
			'.',
			',',
			'!'
		};
		while (this.activeMessage != null && this.displayString.Length < this.activeMessage.Length)
		{
			// IndexOfAny from Length - 2 checks the last two shown characters. A stop character
			// there means a two-letter-time silence instead of a voice.
			if (this.displayString.Length == 0 || this.displayString.IndexOfAny(stopChars, (this.displayString.Length < 2) ? 0 : (this.displayString.Length - 2)) == -1)
			{
				i %= voises.Length;
				voise = voises[i];
				i++;
				SoundMaster.PlayEffectAfter(0f, voise, pos);
				yield return new WaitForSeconds(voise.length);
			}
			else
			{
				yield return new WaitForSeconds(ComicsTextDraw.letterWaitTime * 2f);
			}
		}
		yield break;
	}

	private void OnButtonPress()
	{
		// The first press completes the typing, and a later press closes the message. This runs
		// only while a message is open, because the GUI and key hooks exist only then.
		if (this.activeMessage.Length > this.displayString.Length)
		{
			this.displayString = this.activeMessage;
		}
		else
		{
			this.CloseActiveMessage();
		}
	}

	public void CloseActiveMessage()
	{
		// The backdrop is destroyed together with the portrait.
		if (this.active3DObj != null)
		{
			this.active3DObj.Destroy();
			this.active3DObj = null;
			this.obj3DBackground.Destroy();
			this.obj3DBackground = null;
		}
		if (this.messages.Count > 0)
		{
			this.NextMessage();
		}
		else
		{
			this.HideHelper();
		}
	}

	private void HideHelper()
	{
		// Clearing activeMessage also ends the loops of both text coroutines.
		this.activeMessage = null;
		this.OnGui -= this.GUIDrawFilm;
		this.OnUpdate -= this.CheckKeyPress;
		this.panelBottom.Destroy();
		this.panelTop.Destroy();
		// Control comes back 0.31 s later, while the GUI is shown again at once.
		base.StartCoroutine(this.FreeControllAfter(0.31f));
		Engine.isShowGUI = true;
		if (this.isActiveByHelper)
		{
			this.ShowsHelperDepart();
		}
	}

	private void ShowsHelperDepart()
	{
		base.animation["ani_bat_fly"].speed = 5f;
		base.animation.Play("AniBatDepart");
		SoundMaster.PlayEffectAfter(0f, this.soundBatMoveOut, base.transform.position);
		this.OnPlayBatWing = new VoidFunction(Global.NoAction);
		this.isActiveByHelper = false;
	}

	private IEnumerator FreeControllAfter(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Engine.FreeControll();
		// If someone else still holds control, the cursor shows as blocked.
		if (!Engine.IsControllIsFree())
		{
			Global.SetCursor(Global.activeObj.curArrawBlocked);
		}
		yield break;
	}

	private void CheckKeyPress()
	{
		if (Input.anyKeyDown && (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Wait")))
		{
			this.OnButtonPress();
		}
	}

	private void PlayWingSound()
	{
		this.OnPlayBatWing();
	}

	/// <summary>
	/// This shorthand always sends a helper message that appears on the left.
	/// </summary>
	public static void OnMessageIncome(string newMessage, Transform messageObj, bool isShowArrows)
	{
		Helper.OnMessageIncome(newMessage, messageObj, true, isShowArrows, false);
	}

	public static void OnMessageIncome(string newMessage, Transform messageObj, bool isHelper, bool isArrowsOrEnemy, bool isRight)
	{
		// This depends on Awake having already set activeHelper.
		Helper.activeHelper.AddMessage(newMessage, messageObj, isHelper, isArrowsOrEnemy, isRight);
	}

	public Texture filmTop;

	public Texture filmBottom;

	public Texture objectBackground;

	public Transform effectRedArrows;

	public AudioClip soundBatMoveIn;

	public AudioClip soundBatMoveOut;

	public AudioClip soundBatWing;

	private VoidFunction OnGui = new VoidFunction(Global.NoAction);

	private VoidFunction OnUpdate = new VoidFunction(Global.NoAction);

	private VoidFunction OnPlayBatWing = new VoidFunction(Global.NoAction);

	private string activeMessage;

	private Queue<string> messages = new Queue<string>();

	private Queue<Transform> objects3D = new Queue<Transform>();

	/// <summary>
	/// This flag becomes isEnemySpeech: red arrows for helper messages, top placement for other
	/// speakers.
	/// </summary>
	private Queue<bool> isArrows = new Queue<bool>();

	private Queue<bool> isByHelper = new Queue<bool>();

	private Queue<bool> isFromRight = new Queue<bool>();

	private bool isActiveByHelper;

	private bool isEnemySpeech;

	private bool isRight;

	private GUIContent contFullMessage = new GUIContent();

	/// <summary>
	/// Holds the part of activeMessage shown so far. Both coroutines compare its length with the
	/// full text.
	/// </summary>
	private string displayString = string.Empty;

	private GUI3DObject active3DObj;

	private GUI3DPanel obj3DBackground;

	private GUI3DPanel panelBottom;

	private GUI3DPanel panelTop;

	private Material matBottom;

	private Material matTop;

	private Material matObjBack;

	private static float objectScreenSize = 0.25f;

	private static float unitSize = 200f;

	/// <summary>
	/// Static initializers run in text order, so this label already exists when buttonSize is
	/// computed.
	/// </summary>
	private static string lng_next = ClientSQL.GetTranslate("Продолжить");

	/// <summary>
	/// Width is 15 pixels per character plus 40, so a 10-character label gives 190.
	/// </summary>
	private static Vector2 buttonSize = new Vector2(Helper.lng_next.Length * 15 + 40, 40f);

	public static Helper activeHelper = null;
}
