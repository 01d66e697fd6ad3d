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
		Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		if (Directory.Exists("save")) Directory.Delete("save", true);
		File.Delete("feedback.txt");
		foreach (string profile in profiles) Directory.CreateDirectory("save/" + profile);
		Global.lang = Languages.English;
		Global.profile = profiles.Length > 0 ? profiles[0] : "Player";
		Global.isHealthBars = true;
		ClientSQL.SetConfigParam("smtpPort", "25");
		ClientSQL.SaveConfigParams();
		HeroItems.ReLoadProgress();
		Time.timeScale = 1f;
		PlayerLoop.isQuit = false;
		PlayerLoop.exceptions.Clear();
		PlayerLoop.BuildScene = Scenes.Build;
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
		return PlayerLoop.controls.LastOrDefault(c => c.text == text || c.controlName == text);
	}

	public static bool Shows(string text) { return Find(text) != null; }

	public static void Click(string text)
	{
		GUIControl c = Find(text);
		Assert.True(c != null, "no control " + text + " on the screen:\n" + string.Join("\n", PlayerLoop.controls));
		Assert.True(c.enabled, text + " is disabled");
		PlayerLoop.Click(c.centre);
		Frame();
		Frame();
	}

	public static void Press(string button) { PlayerLoop.Button(button); Frame(); Frame(); }

	public static void Key(KeyCode key) { PlayerLoop.Key(key); Frame(); }

	/// <summary>Clicks a text field, empties it and types into it.</summary>
	public static void Type(string field, string text)
	{
		Click(field);
		for (int i = Find(field).text.Length; i > 0; i--) Key(KeyCode.Backspace);
		PlayerLoop.Type(text);
		Frame();
	}

	public static void NoErrors() { Assert.Empty(PlayerLoop.exceptions); }
}
