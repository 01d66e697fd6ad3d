using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as a player would: the Player's scenes on the engine stand-in, one frame a
/// step, clicks aimed at the controls of the last frame's screen.
/// </summary>
static class Play
{
	public const float frameTime = 0.05f;

	/// <summary>A fresh start in a scene, with no saves and the default settings.</summary>
	public static void Start(string level, params string[] profiles)
	{
		Reset(profiles);
		Load(level);
	}

	/// <summary>No saves but the given profiles' folders, the first one chosen; default settings.</summary>
	public static void Reset(params string[] profiles)
	{
		Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		if (Directory.Exists("save")) Directory.Delete("save", true);
		File.Delete("feedback.txt");
		foreach (string profile in profiles) Directory.CreateDirectory("save/" + profile);
		Global.lang = Languages.English;
		Global.profile = profiles.Length > 0 ? profiles[0] : "Player";
		Global.isHealthBars = true;
		Global.isShowGrid = true;
		Global.qualityLevel = 3;
		ClientSQL.SetConfigParam("smtpPort", "25");
		SoundMaster.MusicVolume = 0.5f;
		SoundMaster.EffectsVolume = 0.8f;
		ClientSQL.SetConfigParam("musicVolume", "0.5");
		ClientSQL.SetConfigParam("sfxVolume", "0.8");
		ClientSQL.SaveConfigParams();
		HeroItems.ReLoadProgress();
		Global.difficultLevel = DifficultTypes.Normal;
		Time.timeScale = 1f;
		Time.time = 0f;
		PlayerLoop.isQuit = false;
		PlayerLoop.exceptions.Clear();
		PlayerLoop.BuildScene = Scenes.Build;
	}

	public static void Load(string level)
	{
		Application.LoadLevel(level);
		Frame();
		Frame();
	}

	public static void Frame() { PlayerLoop.Frame(frameTime); }

	public static void Wait(float seconds)
	{
		for (float t = 0f; t < seconds; t += frameTime) Frame();
	}

	public static GUIControl Find(string text)
	{
		return PlayerLoop.controls.LastOrDefault(c => c.text == text || c.controlName == text || c.kind == text);
	}

	public static bool Shows(string text) { return Find(text) != null; }

	public static void Click(string text)
	{
		GUIControl c = Find(text);
		Assert.True(c != null, "no control " + text + " on the screen:\n" + string.Join("\n", PlayerLoop.controls));
		Assert.True(c.enabled, text + " is disabled");
		ClickAt(c.centre.x, c.centre.y);
	}

	public static void ClickAt(float x, float y)
	{
		PlayerLoop.Click(new Vector2(x, y));
		Frame();
		Frame();
	}

	public static void Press(string button) { PlayerLoop.Button(button); Frame(); Frame(); }

	public static void Key(KeyCode key) { PlayerLoop.Key(key); Frame(); }

	/// <summary>Clicks the text field of that kind, empties it and types into it.</summary>
	public static void Type(string kind, string text)
	{
		GUIControl field = PlayerLoop.controls.First(c => c.kind == kind);
		PlayerLoop.Click(field.centre);
		Frame();
		for (int i = field.text.Length; i > 0; i--) Key(KeyCode.Backspace);
		PlayerLoop.Type(text);
		Frame();
	}

	/// <summary>Writes a save file of the profile.</summary>
	public static void Save(string profile, string name, string level, int turn)
	{
		File.WriteAllLines("save/" + profile + "/" + name + ".dat", new string[] {
			"level " + level, "turn " + turn, "forward " + (turn + 1), "difficult Hard", "life 1", "music music", "ambience silent" });
	}

	public static void NoErrors() { Assert.Empty(PlayerLoop.exceptions); }
}
