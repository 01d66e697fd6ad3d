/// <summary>
/// A value handed on by an animation event.
/// </summary>
public class TimePoint
{
	public int i;
}
