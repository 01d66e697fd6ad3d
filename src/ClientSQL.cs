using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The game's SQLite database beside the program: settings and translations. game.db is made
/// from game.sql when it is missing; the settings are read once, at first use.
/// </summary>
public static class ClientSQL
{
	static string dbPath = Path.Combine(Application.dataPath, "game.db");
	static Dictionary<string, string> config = LoadConfig();

	public static SqliteConnection Open()
	{
		bool isNew = !File.Exists(dbPath);
		SqliteConnection connection = new SqliteConnection("Data Source=" + dbPath);
		connection.Open();
		if (isNew)
		{
			SqliteCommand create = connection.CreateCommand();
			create.CommandText = File.ReadAllText(Path.Combine(Application.dataPath, "game.sql"));
			create.ExecuteNonQuery();
		}
		return connection;
	}

	static Dictionary<string, string> LoadConfig()
	{
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		using (SqliteConnection connection = Open())
		{
			SqliteCommand select = connection.CreateCommand();
			select.CommandText = "SELECT name, value FROM config";
			using (SqliteDataReader reader = select.ExecuteReader())
				while (reader.Read()) loaded[reader.GetString(0)] = reader.GetString(1);
		}
		return loaded;
	}

	public static string GetTranslate(string text)
	{
		return GetTranslate(text, Global.lang);
	}

	/// <summary>The text in that language, or the text itself when there is no translation.</summary>
	public static string GetTranslate(string text, Languages lang)
	{
		using (SqliteConnection connection = Open())
		{
			SqliteCommand select = connection.CreateCommand();
			select.CommandText = "SELECT value FROM translations WHERE key = $key AND lang = $lang";
			select.Parameters.AddWithValue("$key", text);
			select.Parameters.AddWithValue("$lang", lang.ToString());
			object value = select.ExecuteScalar();
			return value == null ? text : (string)value;
		}
	}

	public static string GetConfigParam(string name)
	{
		string value;
		config.TryGetValue(name, out value);
		return value;
	}

	public static void SetConfigParam(string name, string value)
	{
		config[name] = value;
	}

	/// <summary>Takes Global's settings into the config and writes all of it.</summary>
	public static void SaveConfigParams()
	{
		config["lang"] = Global.lang.ToString();
		config["profile"] = Global.profile;
		config["qualityLevel"] = Global.qualityLevel.ToString();
		config["isShowGrid"] = Global.isShowGrid.ToString();
		config["isHealthBars"] = Global.isHealthBars.ToString();
		using (SqliteConnection connection = Open())
			foreach (KeyValuePair<string, string> kv in config)
			{
				SqliteCommand save = connection.CreateCommand();
				save.CommandText = "INSERT OR REPLACE INTO config (name, value) VALUES ($name, $value)";
				save.Parameters.AddWithValue("$name", kv.Key);
				save.Parameters.AddWithValue("$value", kv.Value);
				save.ExecuteNonQuery();
			}
	}
}
