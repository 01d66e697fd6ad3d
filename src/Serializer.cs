// Plain stand-in for the game's unit serializer: the unit prefabs.
using UnityEngine;

public static class Serializer
{
	public static Unit GetUnitEtalon(string name)
	{
		return (Resources.Load("Units/" + name, typeof(GameObject)) as GameObject).GetComponent<Unit>();
	}
}
