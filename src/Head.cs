// Plain stand-in for the game's hero heads.
using System.Collections.Generic;
using UnityEngine;

public class Head : MonoBehaviour
{
	/// <summary>The head prefabs in Resources/Heads, by name.</summary>
	public static Dictionary<string, Head> LoadAllHeads()
	{
		Dictionary<string, Head> heads = new Dictionary<string, Head>();
		foreach (Object o in Resources.LoadAll("Heads", typeof(GameObject)))
		{
			Head head = ((GameObject)o).GetComponent<Head>();
			if (head)
				heads[head.name] = head;
		}
		return heads;
	}
}
