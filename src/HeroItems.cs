/*
 * Reads and writes each profile's items file under MenuLoad.savePath. ReLoadProgress replaces the
 * head, the counts and Achievements.current with what the file holds. The counts getter calls it
 * lazily, and so does Achievements.current. Save writes the loaded state back. Each line has
 * fields split by single spaces: "head NAME", "consume TYPE COUNT", and "achieve NAME TYPE
 * PROGRESS T1,T2,T3 ACC1,ACC2".
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The profile's file: the chosen head, the consumable counts and the achievements, one a line.
/// </summary>
public static class HeroItems
{
	public static string fileName = "items.txt";
	/// <summary>
	/// Every consumable in a new profile starts with this count.
	/// </summary>
	static int startCount = 3;
	static string head = string.Empty;
	static int[] loadedCounts;

	public static int[] counts
	{
		get
		{
			if (loadedCounts == null)
				ReLoadProgress();
			return loadedCounts;
		}
	}

	static string PathOf(string profile)
	{
		return MenuLoad.savePath + profile + "/" + fileName;
	}

	public static void CreateNewProfileFile(string profile, Head newHead)
	{
		int[] newCounts = new int[Enum.GetValues(typeof(ConsumeTypes)).Length];
		for (int i = 0; i < newCounts.Length; i++)
			newCounts[i] = startCount;
		// With no head, the line is written as "head " with an empty name.
		Write(profile, newHead ? newHead.name : string.Empty, newCounts, new Dictionary<string, Achieve>());
	}

	/// <summary>Writes the current profile's file from what is loaded.</summary>
	public static void Save()
	{
		// Reading counts loads the file first if nothing is loaded yet, so an early Save writes
		// the file's own contents back.
		Write(Global.profile, head, counts, Achievements.current);
	}

	static void Write(string profile, string headName, int[] consumeCounts, Dictionary<string, Achieve> achieves)
	{
		List<string> lines = new List<string>();
		lines.Add("head " + headName);
		for (int i = 0; i < consumeCounts.Length; i++)
			lines.Add("consume " + (ConsumeTypes)i + " " + consumeCounts[i]);
		foreach (Achieve a in achieves.Values)
			lines.Add("achieve " + a.name + " " + a.type + " " + a.progress + " " + string.Join(",", Array.ConvertAll(a.showProgress, p => p.ToString()))
				+ " " + string.Join(",", a.accumulation.ToArray()));
		File.WriteAllLines(PathOf(profile), lines.ToArray());
	}

	/// <summary>Reads Global.profile's file; a profile without one has nothing.</summary>
	public static void ReLoadProgress()
	{
		head = string.Empty;
		// A missing file leaves zero counts, no achievements and an empty head.
		loadedCounts = new int[Enum.GetValues(typeof(ConsumeTypes)).Length];
		Dictionary<string, Achieve> achieves = new Dictionary<string, Achieve>();
		string path = PathOf(Global.profile);
		if (File.Exists(path))
			foreach (string line in File.ReadAllLines(path))
			{
				// Fields are split on single spaces, so names must not contain spaces.
				string[] parts = line.Split(' ');
				if (parts[0] == "head")
					head = parts[1];
				else if (parts[0] == "consume")
					loadedCounts[(int)Enum.Parse(typeof(ConsumeTypes), parts[1])] = int.Parse(parts[2]);
				else if (parts[0] == "achieve")
				{
					Achieve a = new Achieve();
					a.name = parts[1];
					a.type = (AchieveTypes)Enum.Parse(typeof(AchieveTypes), parts[2]);
					a.progress = int.Parse(parts[3]);
					a.showProgress = Array.ConvertAll(parts[4].Split(','), int.Parse);
					// An empty field would split into one empty string, so it is skipped to keep
					// the accumulation list empty.
					if (parts[5].Length > 0)
						a.accumulation.AddRange(parts[5].Split(','));
					achieves[a.name] = a;
				}
			}
		// Fills Achievements.current, the field its getter checks before loading.
		Achievements.current = achieves;
	}
}
