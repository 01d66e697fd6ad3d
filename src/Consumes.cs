// Plain stand-in for the game's consumables.
using System;
using UnityEngine;

public class Consumes : MonoBehaviour
{
	public static Consumes instance;
	public ConsumeTypes[] showParams = (ConsumeTypes[])Enum.GetValues(typeof(ConsumeTypes));

	void Awake()
	{
		instance = this;
	}

	public static int GetCountOf(ConsumeTypes type)
	{
		return HeroItems.counts[(int)type];
	}

	/// <summary>Applies one if any is left and takes it once it worked: TurnBack reloads the level from save.dat.</summary>
	public void ButtonUseConsume(ConsumeTypes type)
	{
		if (GetCountOf(type) <= 0)
			return;
		if (type == ConsumeTypes.TurnBack && !Engine.LoadFrom(MenuLoad.savePath + Global.profile + "/save.dat"))
			return;
		HeroItems.counts[(int)type]--;
		HeroItems.Save();
	}
}
