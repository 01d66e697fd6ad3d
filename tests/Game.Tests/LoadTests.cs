/*
 * Opens the load menu from MainMenu and checks the save list and loading from it. OpenLoadMenu
 * loads MainMenu, presses Space and clicks Play to reach the list. The tests also cover an
 * unreadable save, the new-game warning and tutorial offer, and the Engine calls that write and
 * read save files. Play.Reset clears the test profile first, so each test builds its own saves.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadTests
{
	static void OpenLoadMenu()
	{
		Play.Load("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Click("Play");
	}

	[Fact]
	public void SavesAreListedByTurnAndLoaded()
	{
		Play.Reset("Alice");
		Play.Save("Alice", "save", "Level1_1", 12);
		Play.Save("Alice", "check", "Level1_1", 9);
		Play.Save("Alice", "levelStart", "Level1_1", 0);
		Play.Save("Alice", "chapter", "Level1_1", 0);
		OpenLoadMenu();
		// The buttons whose text holds "(turn" are sorted by their y position, which gives the
		// list from top to bottom as drawn.
		string[] rows = PlayerLoop.controls.Where(c => c.kind == "Button" && c.text.Contains("(turn")).OrderBy(c => c.rect.y).Select(c => c.text).ToArray();
		Assert.Equal(new string[] { "Continue (turn 12)", "Checkpoint (turn 9)", "Level start (turn 0)", "Chapter start (turn 0)" }, rows);

		Play.Click("Continue (turn 12)");
		// The click only requests the load; the frame runs the pending level load at its end.
		Play.Frame();
		Assert.Equal("Level1_1", Application.loadedLevelName);
		Assert.Equal(12, Engine.turnNumber);
		// After loading turn 12, the forward turn is one past it: 13.
		Assert.Equal(13, Engine.forwardTurnNumber);
		Assert.Equal(DifficultTypes.Hard, Global.difficultLevel);

		OpenLoadMenu();
		Play.Click("Checkpoint (turn 9)");
		// Rows other than Continue ask for confirmation before loading.
		Assert.True(Play.Shows("Do you really want to load Checkpoint (turn 9)?"));
		Play.Click("confirmLoad");
		Play.Frame();
		Assert.Equal(9, Engine.turnNumber);
		Play.NoErrors();
	}

	[Fact]
	public void UnreadableSaveGivesTheMessage()
	{
		Play.Reset("Alice");
		File.WriteAllText("save/Alice/check.dat", "not a save");
		OpenLoadMenu();
		// A file that cannot be read is still listed, with turn 0.
		Play.Click("Checkpoint (turn 0)");
		Play.Click("confirmLoad");
		Assert.True(Play.Shows("Can't load from save/Alice/check.dat"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void NewGameWarnsThenOffersTheTutorial()
	{
		Play.Reset("Alice");
		OpenLoadMenu();
		// A fresh profile goes straight to the tutorial.
		Play.Click("New game");
		Play.Wait(1.1f);
		Assert.Equal("Level0", Application.loadedLevelName);

		Play.Reset("Alice");
		// With a chapter save present, New game warns about losing progress before offering the
		// tutorial.
		Play.Save("Alice", "chapter", "Level1_1", 0);
		OpenLoadMenu();
		Play.Click("New game");
		Assert.True(Play.Shows("A new game loses the current progress!"));
		Play.Click("confirmNew");
		Assert.True(Play.Shows("Do you want to play the tutorial?"));
		Play.Click("confirmCancel");
		Play.Frame();
		Assert.Equal("ComicsIntro", Application.loadedLevelName);

		OpenLoadMenu();
		Play.Click("New game");
		Play.Click("confirmNew");
		Play.Click("confirmOk");
		Play.Wait(1.1f);
		Assert.Equal("Level0", Application.loadedLevelName);
		Play.NoErrors();
	}

	[Fact]
	public void SaveFilesRoundTripAndBadOnesAreRefused()
	{
		Play.Reset("Alice");
		Play.Load("Level0");
		Engine.turnNumber = 4;
		Engine.SaveCurrent();
		Assert.Equal(4, Engine.GetProgressFromFile("save/Alice/save.dat"));
		// Passing false writes the level-start save but no chapter save, as the next two asserts
		// require.
		Engine.SaveToLevel(LevelTypes.Level1_1, false, "music", "silent");
		Assert.True(File.Exists("save/Alice/levelStart.dat"));
		Assert.False(File.Exists("save/Alice/chapter.dat"));

		// A missing file reads as progress 0, and loading from it fails.
		Assert.Equal(0, Engine.GetProgressFromFile("save/Alice/missing.dat"));
		Assert.False(Engine.LoadFrom("save/Alice/missing.dat"));
		// A save naming a level that does not exist is refused, and after a frame Level0 is still
		// loaded.
		File.WriteAllText("save/Alice/check.dat", "level Nowhere\nturn 3\nforward 3\ndifficult Easy\nlife 1\n");
		Assert.False(Engine.LoadFrom("save/Alice/check.dat"));
		Play.Frame();
		Assert.Equal("Level0", Application.loadedLevelName);
		Play.NoErrors();
	}
}
