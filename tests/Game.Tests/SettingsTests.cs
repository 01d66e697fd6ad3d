/*
 * These tests cover ClientSQL: translation lookup with fallback, and rebuilding game.db when it is
 * missing. The second test also checks which settings SaveConfigParams writes, and then restores
 * the shared config.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void TranslationsFallBackToTheText()
	{
		Play.Reset();
		// With the language English after Reset, a text is mapped to its English entry, and a text
		// with no entry comes back unchanged.
		Assert.Equal("Play", ClientSQL.GetTranslate("Играть"));
		Assert.Equal("Играть", ClientSQL.GetTranslate("Играть", Languages.Russian));
		Assert.Equal("Ок", ClientSQL.GetTranslate("Ok", Languages.Russian));
		Assert.Equal("Ok", ClientSQL.GetTranslate("Ok"));
		Assert.Equal("no such text", ClientSQL.GetTranslate("no such text"));
	}

	[Fact]
	public void MissingDatabaseIsMadeFromTheScriptAndSettingsAreWritten()
	{
		Play.Reset();
		string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "game.db");
		// Pooled connections can keep game.db open, so the pools are cleared before the file is
		// deleted.
		SqliteConnection.ClearAllPools();
		File.Delete(db);
		Assert.Equal("Settings", ClientSQL.GetTranslate("Настройки"));
		Assert.True(File.Exists(db));

		Global.profile = "Dora";
		Global.isShowGrid = false;
		ClientSQL.SetConfigParam("mail", "notes@localhost");
		// Saving writes Global fields such as profile, isShowGrid and lang along with the
		// parameters set by name.
		ClientSQL.SaveConfigParams();
		using (SqliteConnection connection = ClientSQL.Open())
		{
			SqliteCommand select = connection.CreateCommand();
			// The rows are joined as name=value and ordered by name, so the expected string has a
			// fixed order.
			select.CommandText = "SELECT name || '=' || value FROM config WHERE name IN ('profile', 'isShowGrid', 'mail', 'lang') ORDER BY name";
			using (SqliteDataReader reader = select.ExecuteReader())
			{
				string stored = string.Empty;
				while (reader.Read()) stored += reader.GetString(0) + ";";
				Assert.Equal("isShowGrid=False;lang=English;mail=notes@localhost;profile=Dora;", stored);
			}
		}
		ClientSQL.SetConfigParam("mail", "feedback@localhost");
		// Reset saves the config again, so the restored mail value is written back.
		Play.Reset();
	}
}
