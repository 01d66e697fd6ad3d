/*
 * These tests drive the main menu scene through the Play helper, which resets saves and settings,
 * runs fixed 0.05-second frames and finds controls by text, control name or kind on the last drawn
 * screen. They check that the buttons appear over time and that the exit question locks the rest
 * of the menu. They also cover joystick focus, the layout of the achievements panel and the fade
 * to the credits scene. The language test instead starts separate player processes, because the
 * choice only takes effect at the next start.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void ButtonsAppearInTurnAndExitAsksFirst()
	{
		Play.Start("MainMenu");
		Assert.False(Play.Shows("Play"));
		// Wait advances roughly 2.1 seconds in 0.05-second frames. That reaches Achievements but
		// not yet Play, which needs about 0.25 seconds more.
		Play.Wait(2.1f);
		Assert.True(Play.Shows("Achievements"));
		Assert.False(Play.Shows("Play"));
		Play.Wait(0.25f);
		Assert.True(Play.Shows("Play"));
		Assert.False(Play.Shows("menuExit"));
		// Space, followed by one frame in Key and one here, makes menuExit appear before the timed
		// reveal reaches it.
		Play.Key(KeyCode.Space);
		Play.Frame();
		Assert.True(Play.Shows("menuExit"));

		Play.Click("menuExit");
		Assert.True(Play.Shows("Do you really want to quit the game?"));
		// While the question is open, the menu buttons are disabled, and Play.Click would fail its
		// enabled check on them.
		Assert.False(Play.Find("Play").enabled);
		Play.Click("Cancel");
		Assert.False(Play.Shows("Do you really want to quit the game?"));
		Assert.True(Play.Find("Play").enabled);
		// Cancel must leave isQuit unset; only Exit sets it.
		Assert.False(PlayerLoop.isQuit);
		Play.Click("menuExit");
		Play.Click("Exit");
		Assert.True(PlayerLoop.isQuit);
		// Exceptions thrown inside frames are collected in PlayerLoop.exceptions rather than
		// failing the test, so each test ends with this check.
		Play.NoErrors();
	}

	[Fact]
	public void JoystickMovesTheFocusAndPresses()
	{
		Play.Start("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Frame();
		// Each Press runs two frames, so the focus moves before the next press; two moves down put
		// the focus on Play.
		Play.Press("JoystickDown");
		Play.Press("JoystickDown");
		// Under the exit question the focused Play is disabled: A does nothing.
		Play.Click("menuExit");
		Play.Press("JoystickA");
		Assert.False(Play.Shows("New profile"));
		Play.Click("Cancel");
		Play.Press("JoystickA");
		// With the question gone, A on the focused Play acts like clicking it, and with no profile
		// that opens the profile dialog.
		Assert.True(Play.Shows("New profile"));
		Play.NoErrors();
	}

	/// <summary>
	/// Every entry gets the same showProgress thresholds 1, 5 and 10, so only the progress values
	/// differ.
	/// </summary>
	static Achieve Achieve(string name, AchieveTypes type, int progress)
	{
		Achieve a = new Achieve();
		a.name = name;
		a.type = type;
		a.progress = progress;
		a.showProgress = new int[] { 1, 5, 10 };
		return a;
	}

	[Fact]
	public void AchievementsShowTheirMessages()
	{
		Play.Start("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Click("Achievements");
		Assert.True(Play.Shows("You have no achievements yet!"));
		Assert.False(Play.Find("Play").enabled);
		Play.Click("infoOk");
		Assert.True(Play.Find("Play").enabled);

		// Reset leaves the loaded scene in place, so the achievements are assigned before Load and
		// the reloaded menu lists them.
		Play.Reset();
		Dictionary<string, Achieve> achieves = new Dictionary<string, Achieve>();
		// Two of equal rank.
		achieves["World"] = Achieve("World", AchieveTypes.basicWorld, 3);
		achieves["Sea"] = Achieve("Sea", AchieveTypes.basicWorld, 3);
		for (int i = 1; i <= 5; i++)
			achieves["Goblins" + i] = Achieve("Goblins" + i, AchieveTypes.CollectSatisfaction, i * 2);
		achieves["Unreached"] = Achieve("Unreached", AchieveTypes.CollectSatisfaction, 0);
		Achievements.current = achieves;
		Play.Load("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Click("Achievements");
		// Many controls have no controlName, hence the null check before StartsWith.
		List<GUIControl> shown = PlayerLoop.controls.Where(c => c.controlName != null && c.controlName.StartsWith("achieve")).ToList();
		// Seven of the eight entries are drawn: the entry with progress 0 is left out.
		Assert.Equal(7, shown.Count);
		Assert.Equal(2, shown.Count(c => c.rect.x == 20));
		Assert.Equal(3, shown.Count(c => c.rect.x == 104));
		// 1024 - 168 = 856 is the column for the two basicWorld entries, and their order there is
		// not fixed, so the texts are sorted before comparing.
		Assert.Equal(new[] { "Sea", "World" }, shown.Where(c => c.rect.x == 1024 - 168).Select(c => c.text).OrderBy(t => t));
		// The most advanced is drawn lowest in the left column, the rest go right.
		Assert.Equal("Goblins5", shown.Where(c => c.rect.x == 20).OrderByDescending(c => c.rect.y).First().text);
		Assert.Equal("Goblins3", shown.Where(c => c.rect.x == 104).OrderByDescending(c => c.rect.y).First().text);

		Play.Click("Goblins5");
		// The info message shows the name followed by the progress.
		Assert.True(Play.Shows("Goblins5 10"));
		Assert.False(Play.Find("Play").enabled);
		Play.Click("infoOk");
		Assert.True(Play.Find("Play").enabled);
		Play.NoErrors();
	}

	[Fact]
	public void ChosenLanguageIsUsedAtTheNextStart()
	{
		Play.Reset();
		// The player processes share this folder's saves and settings, so the finally block resets
		// them even if an assertion fails.
		try
		{
			// The flag asks in its own language; Ok saves it and quits.
			string first = RunPlayer("key Space\nwait 0.1\nclick 978 184\nwait 0.1\nshow\nclick 444 454\nwait 0.1\nshow\n");
			Assert.Contains("\"Ок\"", first);
			Assert.Contains("Application quit", first);
			// The second run gets no keys, so it waits long enough for the timed reveal to show
			// Play in the saved language.
			string next = RunPlayer("wait 3\nshow\n");
			Assert.Contains("Button \"Играть\"", next);
		}
		finally
		{
			Play.Reset();
		}
	}

	static string RunPlayer(string commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", "Player.exe");
		start.UseShellExecute = false;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		// All commands are written and stdin is closed, so the player sees the end of its input.
		// Stdout is read to the end before WaitForExit, so a full output pipe cannot block both
		// processes.
		using (Process player = Process.Start(start))
		{
			player.StandardInput.Write(commands);
			player.StandardInput.Close();
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit();
			return output;
		}
	}

	[Fact]
	public void LogoFadesOutToCredits()
	{
		Play.Start("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Click("menuCredits");
		Assert.True(Play.Shows("Load"));
		Assert.False(Play.Shows("Play"));
		// After 0.5 seconds the fade is still running in MainMenu; by 1.1 seconds in total,
		// Credits is loaded.
		Play.Wait(0.5f);
		Assert.False(Play.Shows("menuOptions"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play.Wait(0.6f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Play.NoErrors();
	}
}
