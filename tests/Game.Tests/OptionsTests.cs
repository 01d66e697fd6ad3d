/*
 * These tests open the settings dialog from the main menu and check both the live values and what
 * Apply writes to the config table. Sliders are clicked at a fraction of their width. Stored reads
 * a row straight from the database, so a test can tell persisted values from in-memory ones. Each
 * test starts from the defaults set by Play.Reset: music 0.5, effects 0.8, quality 3, grid and
 * health bars on.
 */
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	static void OpenOptions()
	{
		Play.Start("MainMenu");
		Play.Key(KeyCode.Space);
		Play.Click("Settings");
	}

	/// <summary>
	/// The click lands at the fraction's point along the slider on its vertical centre. For
	/// example, a slider at x 100 with width 200 and part 0.25 is clicked at x 150.
	/// </summary>
	static void ClickSlider(string name, float part)
	{
		GUIControl slider = Play.Find(name);
		Play.ClickAt(slider.rect.x + slider.rect.width * part, slider.centre.y);
	}

	static string Stored(string name)
	{
		using (SqliteConnection connection = ClientSQL.Open())
		{
			SqliteCommand select = connection.CreateCommand();
			select.CommandText = "SELECT value FROM config WHERE name = $name";
			select.Parameters.AddWithValue("$name", name);
			// The query is parameterised by name. A missing row makes ExecuteScalar return null,
			// and the cast then yields null.
			return (string)select.ExecuteScalar();
		}
	}

	[Fact]
	public void VolumesPreviewApplyAndRevert()
	{
		OpenOptions();
		ClickSlider("optionsMusic", 0.5f);
		// The slider applies the music volume at once, before Apply.
		Assert.Equal(0.5f, SoundMaster.MusicVolume);
		Play.Wait(0.6f);
		Assert.Equal(0.4f, SoundMaster.MusicVolume, 2);
		Play.Click("optionsBack");
		// Back without Apply leaves MusicVolume at 0.5, the value Reset stored.
		Assert.Equal(0.5f, SoundMaster.MusicVolume);
		Assert.True(Play.Shows("Play"));

		Play.Click("Settings");
		ClickSlider("optionsSFX", 0.25f);
		Play.Click("optionsApply");
		Assert.Equal("0.25", Stored("sfxVolume"));
		Play.Click("optionsBack");
		Assert.Equal(0.25f, SoundMaster.EffectsVolume);
		Play.NoErrors();
	}

	[Fact]
	public void QualityGridAndHealthBarsAreSaved()
	{
		OpenOptions();
		Play.Click("Fantastic");
		Play.Click("optionsGrid");
		Play.Click("optionsHealth");
		// Choosing a quality does not change Global.qualityLevel until Apply.
		Assert.Equal(3, Global.qualityLevel);
		Play.Click("optionsApply");
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Equal("5", Stored("qualityLevel"));
		// Grid and health bars start on after Reset, so one click each stores False.
		Assert.Equal("False", Stored("isShowGrid"));
		Assert.Equal("False", Stored("isHealthBars"));
		Assert.False(Play.Shows("Restart the game to apply the language!"));

		// A language other than the one the options opened with asks for a restart.
		Global.lang = Languages.Russian;
		Play.Click("optionsApply");
		Assert.True(Play.Shows("Restart the game to apply the language!"));
		Assert.Equal(Languages.English, Global.lang);
		Play.NoErrors();
	}

	[Fact]
	public void NewResolutionWaitsForConfirmation()
	{
		OpenOptions();
		Play.Click("optionsScreen");
		Play.Click("1280x720:60");
		Assert.Equal(1280, UnityEngine.Screen.width);
		// Picking a mode applies it at once and opens a ten-second confirmation.
		Assert.True(Play.Find("Confirm that you can see this message.\nTime left 10 sec.") != null);
		Play.Wait(2f);
		Play.Click("confirmOk");
		// The answered dialog ends the countdown: nothing is restored later.
		Play.Wait(11f);
		Assert.Equal(1280, UnityEngine.Screen.width);

		Play.Click("1024x768:60");
		Play.Click("confirmCancel");
		Play.Frame();
		// Cancel restores the previous mode, and the list marks it as chosen again.
		Assert.Equal(1280, UnityEngine.Screen.width);
		Assert.Equal("on", Play.Find("1280x720:60").value);

		Play.Click("800x600:60");
		// Leaving the dialog unanswered for more than ten seconds restores the previous mode and
		// closes the dialog.
		Play.Wait(11f);
		Assert.Equal(1280, UnityEngine.Screen.width);
		Assert.False(Play.Shows("confirmOk"));

		Assert.True(UnityEngine.Screen.fullScreen);
		Play.Click("resWindowed");
		Assert.False(UnityEngine.Screen.fullScreen);
		Play.Click("confirmOk");
		Play.Click("resOk");
		Assert.True(Play.Shows("1280x720:60"));
		// Reset does not touch the screen mode, so the test restores 1024x768 full screen itself.
		UnityEngine.Screen.SetResolution(1024, 768, true);
		Play.Frame();
		Play.NoErrors();
	}
}
