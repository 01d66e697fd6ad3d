using System;
using UnityEngine;

/// <summary>
/// Game-wide state. The settings come from ClientSQL's config on first use; SaveConfigParams
/// writes them back.
/// </summary>
public static class Global
{
	public const float buildVersion = 1.0f;
	public const bool isDemo = false;

	public static Languages lang = (Languages)Enum.Parse(typeof(Languages), ClientSQL.GetConfigParam("lang"));
	public static string profile = ClientSQL.GetConfigParam("profile");
	public static bool isShowGrid = bool.Parse(ClientSQL.GetConfigParam("isShowGrid"));
	public static bool isHealthBars = bool.Parse(ClientSQL.GetConfigParam("isHealthBars"));
	public static DifficultTypes difficultLevel = DifficultTypes.Normal;

	/// <summary>The scene's Defaults, set in its Awake.</summary>
	public static Defaults activeObj;
	public static Texture2D cursorCurrent;

	static int quality = ApplyQuality(int.Parse(ClientSQL.GetConfigParam("qualityLevel")));

	public static int qualityLevel
	{
		get { return quality; }
		set { quality = ApplyQuality(value); }
	}

	static int ApplyQuality(int level)
	{
		QualitySettings.SetQualityLevel(level);
		return level;
	}

	public static void NoAction() { }

	public static void SetCursor(Texture2D cursor)
	{
		cursorCurrent = cursor;
		Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);
	}
}
