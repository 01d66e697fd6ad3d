using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements of the current profile, read from its file on first use and by
/// HeroItems.ReLoadProgress.
/// </summary>
public static class Achievements
{
	static Dictionary<string, Achieve> loaded;

	public static Dictionary<string, Achieve> current
	{
		get
		{
			if (loaded == null)
				HeroItems.ReLoadProgress();
			return loaded;
		}
		set { loaded = value; }
	}
}

public class Achieve
{
	public string name;
	public AchieveTypes type;
	public int progress;
	public List<string> accumulation = new List<string>();
	/// <summary>The three thresholds of progress.</summary>
	public int[] showProgress = new int[3];

	/// <summary>How many thresholds the progress has reached: 0 to 3.</summary>
	public int GetDifficult()
	{
		int count = progress + accumulation.Count;
		int reached = 0;
		foreach (int threshold in showProgress)
			if (count >= threshold) reached++;
		return reached;
	}

	/// <summary>Ranks by the thresholds reached, then by progress.</summary>
	public float GetInportance()
	{
		return GetDifficult() * 1000f + progress + accumulation.Count;
	}
}

/// <summary>
/// An achievement's button; pressing it opens a message about it on the target, whose Ok sends
/// ButtonAchieveOk to the target.
/// </summary>
public class GUIAchieve
{
	Achieve achieve;

	public GUIAchieve(Achieve achieve)
	{
		this.achieve = achieve;
	}

	public bool GUIDrawAchieve(Rect rect, GameObject target, int depth)
	{
		GUI.SetNextControlName("achieve" + achieve.name);
		if (!GUI.Button(rect, ClientSQL.GetTranslate(achieve.name)) && !Joystick.IsButton(rect, "achieve" + achieve.name))
			return false;
		SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
		MenuInfo.Create(ClientSQL.GetTranslate(achieve.name) + " " + (achieve.progress + achieve.accumulation.Count), target, depth,
			delegate { target.SendMessage("ButtonAchieveOk"); });
		return true;
	}
}
