// Plain stand-in for the game's units: what the menus read of them.
using UnityEngine;

public class Unit : MonoBehaviour
{
	public TeamTypes team;
	public float lifePart = 1f;
	public Vector3 startObjectDirection = Vector3.forward;
	public string lng_name;
	public string lng_desc;

	protected virtual void Awake()
	{
		Engine.activeUnits.Add(this);
		LoadTranslates();
	}

	public void LoadTranslates()
	{
		lng_name = ClientSQL.GetTranslate(name);
		lng_desc = ClientSQL.GetTranslate(name + "_desc");
	}

	public void SetColor(Color color)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.material.color = color;
	}

	/// <summary>With health bars on, the unit reddens as it loses life.</summary>
	public void UpdateLifeColor()
	{
		if (Global.isHealthBars)
			SetColor(new Color(1f, lifePart, lifePart));
	}

	/// <summary>Takes the unit out of the engine's units; the flag is the turn engine's own and plays no part here.</summary>
	public void RemoveFromArrays(bool isDestroy)
	{
		Engine.activeUnits.Remove(this);
	}

	/// <summary>The selection backlight: the rect doubled about its centre.</summary>
	public static Rect GUIGetSelectBackPos(Rect rect)
	{
		return new Rect(rect.x - rect.width * 0.5f, rect.y - rect.height * 0.5f, rect.width * 2f, rect.height * 2f);
	}
}
