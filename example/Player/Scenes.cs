using UnityEngine;

/// <summary>
/// The host's part of the Unity player: blank placeholder assets, the ones the game loads through
/// Resources registered, and the scenes built when the engine asks for them.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Stops later Build calls from creating and registering the assets a second time.
	/// </summary>
	static bool isMade;
	static GUISkin skin;
	static Texture2D texDefault, atlas, arrow, arrowBlocked, filmTop, filmBottom, objectBack, weapon1, weapon2;
	static Material window, back3D;
	static FadeOutIn fade;
	static AudioClip press, undo, silent, beep, music, voice, batIn, batOut, batWing;
	static Transform heroModel, redArrows;
	static Transform[] showUnits;

	static Texture2D Texture(string name)
	{
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	static Material Material(string name)
	{
		Material m = new Material(Shader.Find("Unlit/Transparent"));
		m.name = name;
		return m;
	}

	static void MakeAssets()
	{
		if (isMade)
			return;
		isMade = true;
		skin = new GUISkin();
		texDefault = Texture("texDefault");
		atlas = Texture("GUIAtlas");
		arrow = Texture("curArrow");
		arrowBlocked = Texture("curArrowBlocked");
		filmTop = Texture("filmTop");
		filmBottom = Texture("filmBottom");
		objectBack = Texture("objectBackground");
		weapon1 = Texture("weaponAxe");
		weapon2 = Texture("weaponBlaster");
		window = Material("GUI3DWindow");
		back3D = Material("normal3DBack");
		press = new AudioClip("buttonPress", 0.2f);
		undo = new AudioClip("buttonUndo", 0.2f);
		silent = new AudioClip("silent", 1f);
		beep = new AudioClip("beep", 0.2f);
		music = new AudioClip("music", 60f);
		voice = new AudioClip("voice", 0.3f);
		batIn = new AudioClip("batMoveIn", 0.5f);
		batOut = new AudioClip("batMoveOut", 0.5f);
		batWing = new AudioClip("batWing", 0.1f);
		// Registers one flag texture per Languages name under "Textures/flag" plus that name.
		foreach (string lang in System.Enum.GetNames(typeof(Languages)))
			PlayerLoop.Register("Textures/flag" + lang, Texture("flag" + lang));
		// Each DifficultTypes name gets two textures. For Normal these are Textures/dwarfNormal
		// and Textures/enemyNormal.
		foreach (string difficult in System.Enum.GetNames(typeof(DifficultTypes)))
			foreach (string art in new string[] { "dwarf", "enemy" })
				PlayerLoop.Register("Textures/" + art + difficult, Texture(art + difficult));
		// Registers Textures/help1, help2 and help3.
		for (int i = 1; i <= 3; i++)
			PlayerLoop.Register("Textures/help" + i, Texture("help" + i));
		// These objects are created inside the delegate, not here. fade, heroModel, showUnits and
		// redArrows stay null until PlayerLoop invokes it.
		PlayerLoop.Prefab(delegate
		{
			GameObject fadeObject = new GameObject("FadeEffect");
			fade = fadeObject.AddComponent<FadeOutIn>();
			fade.texture = Texture("black");
			heroModel = Unit<Hero>("Hero", TeamTypes.Player).transform;
			// The first showcase unit is also registered under Units/Dwarf4_2blaster2, so
			// Resources can find it by that path.
			showUnits = new Transform[] { Unit<Unit>("Dwarf4_2blaster2", TeamTypes.Player).transform, Unit<Unit>("Goblin", TeamTypes.Enemy).transform };
			PlayerLoop.Register("Units/Dwarf4_2blaster2", showUnits[0].gameObject);
			redArrows = new GameObject("RedArrows").transform;
			foreach (string name in new string[] { "_Default", "Beard" })
			{
				GameObject head = new GameObject(name);
				head.AddComponent<Head>();
				// Each head gets a "mesh" child that has its own material.
				Child(head, "mesh");
				PlayerLoop.Register("Heads/" + name, head);
			}
		});
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// Each child gets its own material, named after the child.
		child.AddComponent<Renderer>().sharedMaterial = Material(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>A unit: its collider, a turning mesh and the selection ceil under it.</summary>
	static T Unit<T>(string name, TeamTypes team) where T : Unit
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Collider>();
		// Only the mesh child turns; the ceil child gets just a renderer.
		Child(go, "mesh").AddComponent<StartRRotate>();
		Child(go, "ceil");
		T unit = go.AddComponent<T>();
		unit.team = team;
		return unit;
	}

	static GameObject Camera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<Screen>();
		return cam;
	}

	static Defaults Defaults(GameObject go)
	{
		// Copies whatever the static fields hold when it is called. The fade stays null if the
		// prefab delegate has not run yet.
		Defaults d = go.AddComponent<Defaults>();
		d.gameSkin = skin;
		d.GUIAtlas = atlas;
		d.GUI3DWindow = window;
		d.normal3DBack = back3D;
		d.texDefault = texDefault;
		d.fadeEffect = fade;
		d.curArrow = arrow;
		d.curArrawBlocked = arrowBlocked;
		d.soundButtonPress = press;
		d.soundButtonUndo = undo;
		d.soundSilent = silent;
		d.defaultSoundBeep = beep;
		// All four sound arrays are one shared array holding only the voice clip, so changing one
		// changes them all.
		d.soundsEnemy1 = d.soundsEnemy2 = d.soundsHero = d.soundsHelper = new AudioClip[] { voice };
		return d;
	}

	public static void Build(string level)
	{
		// Fills the static fields that the level branches below read.
		MakeAssets();
		if (level == "MainMenu")
		{
			Camera();
			GameObject go = new GameObject("Menu");
			Defaults(go);
			Menu menu = go.AddComponent<Menu>();
			menu.heroMesh = heroModel;
			menu.showMeshes = showUnits;
			menu.menuMusic = music;
		}
		else if (level == "Level0" || level == "Level1_1")
		{
			Camera();
			GameObject go = new GameObject("Engine");
			Defaults(go);
			go.AddComponent<Engine>();
			go.AddComponent<Consumes>();
			// Level0 gets the tutorial menu; Level1_1 gets the difficulty menu instead.
			if (level == "Level0")
				go.AddComponent<MenuTuition>();
			else
				go.AddComponent<MenuDifficult>();
			// These units are new objects for this level, separate from the showcase units made in
			// MakeAssets.
			Unit<Hero>("Hero", TeamTypes.Player);
			Unit<Unit>("Goblin", TeamTypes.Enemy);
			Unit<Unit>("Troll", TeamTypes.Boss);
			GameObject bat = new GameObject("Bat");
			Animation animation = bat.AddComponent<Animation>();
			// Adds empty clips under the state names so that playing them by name finds a clip.
			foreach (string state in new string[] { "AniBatDepart", "AniBatArrive", "AniBatWaiting", "ani_bat_fly" })
				animation.AddClip(new AnimationClip(), state);
			bat.AddComponent<AudioSource>();
			Helper helper = bat.AddComponent<Helper>();
			helper.filmTop = filmTop;
			helper.filmBottom = filmBottom;
			helper.objectBackground = objectBack;
			helper.effectRedArrows = redArrows;
			helper.soundBatMoveIn = batIn;
			helper.soundBatMoveOut = batOut;
			helper.soundBatWing = batWing;
		}
		else if (level == "ComicsIntro")
		{
			Camera();
			GameObject go = new GameObject("Comics");
			Defaults(go);
			MenuSelectWeapon select = go.AddComponent<MenuSelectWeapon>();
			// Two separate heroes, one for each weapon choice.
			select.firstHero = Unit<Hero>("HeroAxe", TeamTypes.Player);
			select.secondHero = Unit<Hero>("HeroBlaster", TeamTypes.Player);
			select.firstWeapon = weapon1;
			select.secondWeapon = weapon2;
			select.soundSelect = press;
			select.music = music;
			select.nextLevelMusic = music;
		}
		else if (level == "Credits")
			Camera();
	}
}
