/*
 * These tests go through the profile dialog from the main menu. Play.Start with profile names
 * creates their save folders and selects the first one, and the greeting button opens the list.
 * They cover creating, selecting and deleting profiles, the duplicate-name message, and Play
 * without a profile, which creates one and then loads the first level.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	[Fact]
	public void ProfilesAreCreatedSelectedAndDeleted()
	{
		Play.Start("MainMenu", "Alice");
		Play.Key(KeyCode.Space);
		Play.Click("Hello, Alice! Do you want to change the profile?");
		// A value of "on" marks the selected entry in the list.
		Assert.Equal("on", Play.Find("Alice").value);

		Play.Click("profileCreate");
		// The first press in the field clears the suggested name.
		Play.Click("TextField");
		Assert.Equal("", Play.Find("TextField").text);
		// Type clears the field with one Backspace per character, then types the name.
		Play.Type("TextField", "Bob");
		Play.Click("profileOk");
		Assert.Equal("Bob", Global.profile);
		Assert.True(File.Exists("save/Bob/" + HeroItems.fileName));
		// A new profile starts with its item file saved and three TurnBack consumables.
		Assert.Equal(3, Consumes.GetCountOf(ConsumeTypes.TurnBack));
		Assert.True(Play.Shows("Hello, Bob! Do you want to change the profile?"));

		Play.Click("Hello, Bob! Do you want to change the profile?");
		Play.Click("profileCreate");
		Play.Type("TextField", "Alice");
		Play.Click("profileOk");
		Assert.True(Play.Shows("This profile exists already"));
		Play.Click("infoOk");
		// Return with a taken name opens one message, and no more while it is open.
		Play.Key(KeyCode.Return);
		Play.Key(KeyCode.Return);
		// Two Return presses with a taken name must leave exactly one message open.
		Assert.Single(PlayerLoop.controls, c => c.controlName == "infoOk");
		Play.Click("infoOk");
		Play.Click("profileCancel");

		Play.Click("Alice");
		Play.Click("profileSelect");
		Assert.Equal("Alice", Global.profile);
		// Selecting also stores the profile in the config table, not only in Global.profile.
		Assert.Equal("Alice", ClientSQL.GetConfigParam("profile"));

		Play.Click("Hello, Alice! Do you want to change the profile?");
		Play.Click("Bob");
		Play.Click("profileDelete");
		Assert.True(Play.Shows("Delete the profile Bob?"));
		Play.Click("confirmDelete");
		Assert.False(Directory.Exists("save/Bob"));
		Assert.False(Play.Shows("Bob"));
		Play.NoErrors();
	}

	[Fact]
	public void PlayWithoutProfileCreatesOneThenStartsTheTutorial()
	{
		Play.Start("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Click("Play");
		Assert.True(Play.Shows("New profile"));
		string suggested = Play.Find("TextField").text;
		Assert.NotEqual("", suggested);
		Play.Click("profileOk");
		Assert.Equal(suggested, Global.profile);
		Assert.True(Directory.Exists("save/" + suggested));
		// After about 1.1 seconds Level0 is loaded on Easy, whatever difficulty Reset set.
		Play.Wait(1.1f);
		Assert.Equal("Level0", Application.loadedLevelName);
		Assert.Equal(DifficultTypes.Easy, Global.difficultLevel);
		Play.NoErrors();
	}
}
