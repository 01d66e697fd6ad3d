// Plain stand-in for the game's turn engine: the state and the save files the menus use.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The level's engine. It holds the control lock, the GUI flags, the turn numbers and the units,
/// and writes and reads the save files in the profile folder. The pause menu and the map open on
/// the virtual buttons Menu and Map while the control is free, the map only while the hero lives.
/// </summary>
public class Engine : MonoBehaviour
{
	public static Engine activeObject;
	public static List<Unit> activeUnits = new List<Unit>();
	public static bool isShowGUI = true;
	public static bool isShowNoteForm = false;
	public static VoidFunction OnEngineGUI = Global.NoAction;
	public static int turnNumber;
	public static int forwardTurnNumber;
	static int controll;
	static Dictionary<string, string> loadedState;
	static bool isNotLoadFromStream;
	static string music = string.Empty;
	static string ambience = string.Empty;

	void Awake()
	{
		activeObject = this;
		activeUnits.Clear();
		controll = 0;
		isShowGUI = true;
		isShowNoteForm = false;
		OnEngineGUI = Global.NoAction;
		MenuGame.SetPauseState(false);
	}

	void Start()
	{
		if (loadedState != null && !isNotLoadFromStream)
		{
			turnNumber = int.Parse(loadedState["turn"]);
			forwardTurnNumber = int.Parse(loadedState["forward"]);
			Global.difficultLevel = (DifficultTypes)Enum.Parse(typeof(DifficultTypes), loadedState["difficult"]);
			Hero.activeHero.lifePart = float.Parse(loadedState["life"]);
			music = loadedState["music"];
			ambience = loadedState["ambience"];
			string hero;
			if (loadedState.TryGetValue("hero", out hero))
				Hero.activeHero.name = hero;
		}
		loadedState = null;
		isNotLoadFromStream = false;
	}

	void Update()
	{
		if (!IsControllIsFree())
			return;
		if (Input.GetButtonDown("Menu"))
			gameObject.AddComponent<MenuGame>();
		else if (Input.GetButtonDown("Map") && Hero.activeHero.lifePart > 0)
			gameObject.AddComponent<MenuMap>();
	}

	void OnGUI()
	{
		if (isShowGUI)
			OnEngineGUI();
	}

	public static void GetControll()
	{
		controll++;
	}

	public static void FreeControll()
	{
		controll = Math.Max(0, controll - 1);
	}

	public static bool IsControllIsFree()
	{
		return controll == 0;
	}

	/// <summary>The next level starts fresh instead of taking a loaded state.</summary>
	public static void DoNotLoadFromStream()
	{
		isNotLoadFromStream = true;
	}

	static string ProfileFile(string name)
	{
		return MenuLoad.savePath + Global.profile + "/" + name + ".dat";
	}

	static void Write(string path, string level, int turn, int forward, float life, string musicName, string ambienceName)
	{
		File.WriteAllLines(path, new string[] {
			"level " + level, "turn " + turn, "forward " + forward, "difficult " + Global.difficultLevel,
			"life " + life, "music " + musicName, "ambience " + ambienceName, "hero " + Hero.activeHero.name });
	}

	public static void SaveCurrent()
	{
		Write(ProfileFile("save"), Application.loadedLevelName, turnNumber, forwardTurnNumber, Hero.activeHero.lifePart, music, ambience);
	}

	public static void SaveToLevel(LevelTypes level, bool isChapter, string musicName, string ambienceName)
	{
		Write(ProfileFile("levelStart"), level.ToString(), 0, 0, 1f, musicName, ambienceName);
		if (isChapter)
			Write(ProfileFile("chapter"), level.ToString(), 0, 0, 1f, musicName, ambienceName);
	}

	/// <summary>The file's state, or null when it is missing or unreadable.</summary>
	static Dictionary<string, string> ReadState(string fileName)
	{
		try
		{
			Dictionary<string, string> state = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(fileName))
			{
				int space = line.IndexOf(' ');
				state[line.Substring(0, space)] = line.Substring(space + 1);
			}
			Enum.Parse(typeof(LevelTypes), state["level"]);
			int.Parse(state["turn"]);
			int.Parse(state["forward"]);
			Enum.Parse(typeof(DifficultTypes), state["difficult"]);
			float.Parse(state["life"]);
			return state;
		}
		catch (Exception e)
		{
			Debug.Log("Can't read " + fileName + ": " + e.Message);
			return null;
		}
	}

	/// <summary>The turn a save file holds; 0 when it can't be read.</summary>
	public static int GetProgressFromFile(string fileName)
	{
		Dictionary<string, string> state = ReadState(fileName);
		return state == null ? 0 : int.Parse(state["turn"]);
	}

	/// <summary>Loads the file's level; its state is applied when that level's engine starts.</summary>
	public static bool LoadFrom(string fileName)
	{
		Dictionary<string, string> state = ReadState(fileName);
		if (state == null)
			return false;
		loadedState = state;
		isNotLoadFromStream = false;
		Application.LoadLevel(state["level"]);
		return true;
	}
}
