// Stand-in for the Unity engine: application, time, screen, quality settings, cursor and log.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Fixed answers replace the engine's here: the player is never the editor and always reports
	/// Linux, the display offers five fixed modes starting at 1024 by 768 at 60 Hz, and URLs, logs
	/// and quitting are printed or flagged for the host instead of acted on.
	/// </summary>
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }
	public enum CursorMode { Auto }

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		internal static string levelToLoad;
		public static string loadedLevelName = string.Empty;
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>The scene's objects go at the end of the frame, then the host builds the new one.</summary>
		public static void LoadLevel(string name) { levelToLoad = name; }
		public static void Quit() { PlayerLoop.isQuit = true; }
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}

	public static class Time
	{
		public static float timeScale = 1f, fixedDeltaTime = 0.02f, time, deltaTime;
		public static int frameCount;
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		internal Resolution(int width, int height) { this.width = width; this.height = height; refreshRate = 60; }
	}

	public static class Screen
	{
		static Resolution current = new Resolution(1024, 768);
		internal static Resolution? pending;
		static bool pendingFullScreen;
		public static bool fullScreen = true, showCursor = true, lockCursor;
		public static int width { get { return current.width; } }
		public static int height { get { return current.height; } }
		public static Resolution currentResolution { get { return current; } }
		public static Resolution[] resolutions
		{
			get { return new Resolution[] { new Resolution(800, 600), new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1280, 1024), new Resolution(1920, 1080) }; }
		}

		/// <summary>Takes effect on the next frame, as in Unity.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 60); }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Resolution r = new Resolution(width, height);
			r.refreshRate = preferredRefreshRate;
			pending = r;
			pendingFullScreen = fullscreen;
		}

		internal static void ApplyPending()
		{
			if (pending == null) return;
			current = pending.Value;
			fullScreen = pendingFullScreen;
			pending = null;
		}
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Cursor
	{
		internal static Texture2D texture;
		/// <summary>
		/// Only the texture is kept; the hotspot and the cursor mode are ignored.
		/// </summary>
		public static void SetCursor(Texture2D cursorTexture, Vector2 hotspot, CursorMode cursorMode) { texture = cursorTexture; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}
}
