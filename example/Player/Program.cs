/*
 * Runs the game without a window: it moves to the program's folder, hands scene building to
 * Scenes.Build, loads MainMenu and runs one frame. It then reads standard input one line at a
 * time. Each line is split into a command word and the rest, and Run feeds that to PlayerLoop and
 * advances frames. Bad arguments print the usage line and the loop goes on. Reading stops at end
 * of input, on quit, or once PlayerLoop.isQuit is set.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the Unity player would, from its own folder, then runs one frame for each
/// command read from standard input.
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds that each PlayerLoop.Frame call advances; wait counts its frames in steps of this
	/// length.
	/// </summary>
	const float frameTime = 0.05f;
	const string usage = "commands: click X Y, key NAME, button NAME, type TEXT, wait SECONDS, show, quit";

	public static void Main()
	{
		// Makes relative file paths resolve against the program's own folder rather than the
		// folder it was launched from.
		Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
		// Set before the first LoadLevel so that level can be built.
		PlayerLoop.BuildScene = Scenes.Build;
		Application.LoadLevel("MainMenu");
		PlayerLoop.Frame(frameTime);
		string line;
		while (!PlayerLoop.isQuit && (line = Console.ReadLine()) != null)
		{
			// Splitting into at most two parts keeps the spaces in "type" text. An empty line
			// gives the word "", which Run ignores.
			string[] words = line.Trim().Split(new char[] { ' ' }, 2);
			try
			{
				if (!Run(words[0], words.Length > 1 ? words[1] : string.Empty))
					return;
			}
			catch (Exception e)
			{
				// Only argument errors print the usage line; any other exception ends the program.
				if (!(e is FormatException || e is ArgumentException || e is IndexOutOfRangeException))
					throw;
				Console.WriteLine(usage);
			}
		}
	}

	/// <summary>Runs one command; false on quit.</summary>
	static bool Run(string command, string rest)
	{
		switch (command)
		{
			case "click":
				string[] xy = rest.Split(' ');
				// The invariant culture makes "1.5" parse the same on every locale. A missing Y
				// throws IndexOutOfRangeException, which prints the usage line.
				PlayerLoop.Click(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
				PlayerLoop.Frame(frameTime);
				break;
			case "key":
				// The parse ignores case, so "space" and "Space" name the same key.
				PlayerLoop.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				PlayerLoop.Frame(frameTime);
				break;
			case "button":
				PlayerLoop.Button(rest);
				PlayerLoop.Frame(frameTime);
				break;
			case "type":
				PlayerLoop.Type(rest);
				PlayerLoop.Frame(frameTime);
				break;
			case "wait":
				// Runs about rest / frameTime frames, so "wait 0.2" runs roughly 4. It stops early
				// if the game quits, and rest is parsed again on each pass.
				for (float t = 0f; t < float.Parse(rest, CultureInfo.InvariantCulture) && !PlayerLoop.isQuit; t += frameTime)
					PlayerLoop.Frame(frameTime);
				break;
			case "show":
				foreach (GUIControl c in PlayerLoop.controls)
					Console.WriteLine(c);
				break;
			case "quit":
				// False makes Main return, which ends the program.
				return false;
			case "":
				break;
			default:
				Console.WriteLine(usage);
				break;
		}
		return true;
	}
}
