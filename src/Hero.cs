// Plain stand-in for the game's hero unit.
public class Hero : Unit
{
	public static Hero activeHero;

	protected override void Awake()
	{
		base.Awake();
		activeHero = this;
	}
}
