/*
 * Plays scenes through Play and checks what the screen shows and the engine's state: the tutorial
 * pages, the pause menu and each of its parts, the map, the difficulty and weapon choices, the
 * helper's typed messages, undoing a turn, and resolution changes. StartLevel and OpenPauseMenu
 * assert their own outcome, so a broken precondition fails inside the helper rather than later.
 * Engine.IsControllIsFree reports whether the player holds the control. The pause menu slows
 * Time.timeScale to 0.01 rather than stopping it at 0.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>Level0 with its tutorial closed.</summary>
	static void StartLevel()
	{
		Play.Start("Level0", "Alice");
		Play.Click("menuClose");
		Assert.True(Engine.IsControllIsFree());
	}

	static void OpenPauseMenu()
	{
		Play.Press("Menu");
		Assert.True(Play.Shows("Menu"));
		Assert.Equal(0.01f, Time.timeScale);
	}

	[Fact]
	public void TutorialPagesThenTheLevelName()
	{
		Play.Start("Level0", "Alice");
		Assert.True(Play.Shows("help1"));
		Assert.False(Engine.IsControllIsFree());
		// The tutorial holds the control: the pause menu does not open.
		Play.Press("Menu");
		Assert.False(Play.Shows("Show tutorial"));
		Play.Click("Next");
		Assert.True(Play.Shows("help2"));
		Play.Click("Next");
		Assert.True(Play.Shows("help3"));
		Play.Click("Ok");
		Assert.False(Play.Shows("help3"));
		Assert.True(Play.Shows("Tutorial"));
		Assert.True(Engine.IsControllIsFree());
		// The level name shown after the last tutorial page is gone after 3.1 seconds of play.
		Play.Wait(3.1f);
		Assert.False(Play.Shows("Tutorial"));
		Play.NoErrors();
	}

	[Fact]
	public void PauseMenuOpensEachPartAndComesBack()
	{
		StartLevel();
		OpenPauseMenu();
		Play.Click("Continue");
		Assert.False(Play.Shows("Menu"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Engine.IsControllIsFree());

		OpenPauseMenu();
		Play.Click("menuLoad");
		Assert.True(Play.Shows("Load"));
		Play.Click("Cancel");
		// A visible "menuContinue" button shows that the pause menu is back.
		Assert.True(Play.Shows("menuContinue"));

		Play.Click("menuSettings");
		Assert.True(Play.Shows("Settings"));
		Play.Click("optionsBack");
		Assert.True(Play.Shows("menuContinue"));

		Play.Click("menuFeedback");
		Assert.True(Play.Shows("TextArea"));
		Play.Click("feedbackCancel");
		Assert.False(Play.Shows("TextArea"));
		Assert.True(Engine.IsControllIsFree());

		OpenPauseMenu();
		// Menu buttons are found by "menu" plus their label, so the "Show tutorial" item is
		// "menuShow tutorial".
		Play.Click("menuShow tutorial");
		Assert.True(Play.Shows("help1"));
		Play.Click("Next");
		Play.Click("Next");
		Play.Click("Ok");
		Assert.True(Play.Shows("menuContinue"));

		// The turn is set directly and the exit saves it, so the save file reads 7 once the 1.1
		// second wait has let MainMenu load.
		Engine.turnNumber = 7;
		Play.Click("menuExit");
		Play.Click("confirmExit");
		Play.Wait(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(7, Engine.GetProgressFromFile("save/Alice/save.dat"));
		Play.NoErrors();
	}

	[Fact]
	public void MapOpensAndCloses()
	{
		StartLevel();
		Play.Press("Map");
		Assert.True(Play.Shows("MapAlice"));
		Assert.False(Engine.IsControllIsFree());
		Play.Click("Continue");
		Assert.False(Play.Shows("MapAlice"));
		Assert.True(Engine.IsControllIsFree());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Engine.isShowGUI);
		// Closing the map must leave no renderers under the main camera.
		Assert.Empty(Camera.main.GetComponentsInChildren<Renderer>());
		// The pause menu's buttons keep their size after the map.
		OpenPauseMenu();
		// A width of 260 shows that the map left the menu's button size as it was.
		Assert.Equal(260f, Play.Find("menuContinue").rect.width);
		Play.Click("Continue");
		// A dead hero gets no map, which could not be closed.
		Hero.activeHero.lifePart = 0f;
		Play.Press("Map");
		Assert.False(Play.Shows("MapAlice"));
		Assert.True(Engine.IsControllIsFree());
		Play.NoErrors();
	}

	[Fact]
	public void DifficultyIsChosenBeforeTheFirstChapter()
	{
		Play.Start("Level1_1", "Alice");
		Assert.False(Play.Shows("Choose the difficulty"));
		Play.Wait(1.1f);
		Assert.True(Play.Shows("Choose the difficulty"));
		Assert.False(Engine.IsControllIsFree());
		// The toggle's value "on" marks Normal as the preselected difficulty.
		Assert.Equal("on", Play.Find("Normal").value);
		Assert.True(Play.Shows("dwarfNormal") && Play.Shows("enemyNormal"));
		Play.Click("Easy");
		Assert.Equal(DifficultTypes.Easy, Global.difficultLevel);
		Assert.True(Play.Shows("Easy: the goblins are still asleep."));
		Assert.True(Play.Shows("dwarfEasy"));
		Play.Click("Play");
		Assert.False(Play.Shows("Choose the difficulty"));
		Assert.True(Play.Shows("Chapter 1"));
		Assert.True(Engine.IsControllIsFree());
		Play.NoErrors();
	}

	[Fact]
	public void ChosenWeaponStartsTheChapter()
	{
		Play.Start("ComicsIntro", "Alice");
		Assert.False(Play.Shows("Take"));
		Play.Click("weaponBlaster");
		Assert.Equal("on", Play.Find("weaponBlaster").value);
		Play.Click("Take");
		// The chapter's start save records progress 0, and both it and the chapter save hold the
		// chosen hero line.
		Assert.Equal(0, Engine.GetProgressFromFile("save/Alice/levelStart.dat"));
		Assert.Contains("hero HeroBlaster", File.ReadAllLines("save/Alice/levelStart.dat"));
		Assert.Contains("hero HeroBlaster", File.ReadAllLines("save/Alice/chapter.dat"));
		Assert.Equal("Level1_1", Application.loadedLevelName);
		Assert.Equal("HeroBlaster", Hero.activeHero.name);
		Play.NoErrors();
	}

	[Fact]
	public void HelperTypesMessagesInTurn()
	{
		StartLevel();
		// The "mesh" child of the unit at index 1 is the target the first message points at.
		Transform goblin = Engine.activeUnits[1].transform.FindChild("mesh");
		Helper.OnMessageIncome("Watch out!", goblin, false);
		Helper.OnMessageIncome("Goblins.", null, false, true, true);
		Assert.False(Engine.IsControllIsFree());
		Assert.False(Engine.isShowGUI);
		Play.Wait(0.8f);
		// After 0.8 seconds the first message is still being typed. For example "Watch o" passes,
		// being a non-empty proper prefix of "Watch out!".
		string typed = PlayerLoop.controls.First(c => c.kind == "Button").text;
		Assert.True(typed.Length > 0 && typed != "Watch out!" && "Watch out!".StartsWith(typed), typed);
		// The first Continue completes the typed text; the second closes the message.
		Play.Click("Continue");
		Assert.True(Play.Shows("Watch out!"));
		Play.Click("Continue");
		Assert.False(Play.Shows("Goblins."));
		Play.Wait(1.2f);
		Assert.True(Play.Shows("Goblins."));
		Play.Key(KeyCode.Return);
		// The frame is needed for the queued Return key to take effect.
		Play.Frame();
		Assert.False(Play.Shows("Goblins."));
		Assert.True(Engine.isShowGUI);
		Play.Wait(0.35f);
		Assert.True(Engine.IsControllIsFree());
		Play.NoErrors();
	}

	[Fact]
	public void DeadHeroUndoesATurn()
	{
		StartLevel();
		// The save file is spoiled and the profile reloaded, so the first undo meets a save that
		// cannot be read.
		File.WriteAllText("save/Alice/save.dat", "unreadable");
		HeroItems.CreateNewProfileFile("Alice", null);
		HeroItems.ReLoadProgress();
		Hero.activeHero.lifePart = 0f;
		Engine.forwardTurnNumber = 6;
		OpenPauseMenu();
		Assert.False(Play.Find("menuContinue").enabled);
		Play.Click("menuLoad");
		// A save that can't be read spends nothing.
		Play.Click("Undo turn(5)");
		// The failed undo leaves all 3 turn-backs. After a readable save for turn 5 is written,
		// the undo spends one (2 remain), restores turn 5 and brings the hero back to full life.
		Assert.Equal(3, Consumes.GetCountOf(ConsumeTypes.TurnBack));
		Play.Save("Alice", "save", "Level0", 5);
		Play.Click("Undo turn(5)");
		Play.Frame();
		Assert.Equal(2, Consumes.GetCountOf(ConsumeTypes.TurnBack));
		Assert.Equal(5, Engine.turnNumber);
		Assert.Equal(1f, Hero.activeHero.lifePart);
		Play.NoErrors();
	}

	[Fact]
	public void ResolutionChangedFromThePauseMenuKeepsTheGamePaused()
	{
		StartLevel();
		OpenPauseMenu();
		Play.Click("Continue");
		OpenPauseMenu();
		Play.Click("menuSettings");
		Play.Click("optionsScreen");
		// Resolutions are listed as width x height : refresh rate; the change is confirmed and
		// then accepted.
		Play.Click("1280x720:60");
		Play.Click("confirmOk");
		Play.Click("resOk");
		Assert.True(Play.Shows("Settings"));
		Assert.False(Engine.IsControllIsFree());
		Assert.Equal(0.01f, Time.timeScale);
		// Restores 1024x768 so that later tests start from it; Frame applies a pending resolution
		// at its start.
		UnityEngine.Screen.SetResolution(1024, 768, true);
		Play.Frame();
		Play.NoErrors();
	}

	[Fact]
	public void TallWindowIsClippedToFourThirdsAndClosesThePauseMenu()
	{
		StartLevel();
		OpenPauseMenu();
		// A square 1024x1024 window is clipped to 4:3. The height becomes 1024 * 3 / 4 = 768, and
		// the camera rect starts at (1024 - 768) / 1024 = 0.25.
		UnityEngine.Screen.SetResolution(1024, 1024, true);
		Play.Frame();
		Play.Frame();
		Assert.Equal(768, Screen.height);
		Assert.Equal(0.25f, Camera.main.rect.y);
		Assert.False(Play.Shows("Menu"));
		Assert.True(Engine.IsControllIsFree());
		UnityEngine.Screen.SetResolution(1024, 768, true);
		Play.Frame();
		Play.NoErrors();
	}
}
