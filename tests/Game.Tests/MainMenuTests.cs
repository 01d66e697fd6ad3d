using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void ButtonsAppearInTurnAndExitAsksFirst()
	{
		Play.Start("MainMenu");
		Assert.False(Play.Shows("Play"));
		Play.Wait(2.1f);
		Assert.True(Play.Shows("Achievements"));
		Assert.False(Play.Shows("Play"));
		Play.Wait(0.25f);
		Assert.True(Play.Shows("Play"));
		Assert.False(Play.Shows("menuExit"));
		Play.Key(KeyCode.Space);
		Play.Frame();
		Assert.True(Play.Shows("menuExit"));

		Play.Click("menuExit");
		Assert.True(Play.Shows("Do you really want to quit the game?"));
		Play.Click("Cancel");
		Assert.False(Play.Shows("Do you really want to quit the game?"));
		Assert.False(PlayerLoop.isQuit);
		Play.Click("menuExit");
		Play.Click("Exit");
		Assert.True(PlayerLoop.isQuit);
		Play.NoErrors();
	}
}
