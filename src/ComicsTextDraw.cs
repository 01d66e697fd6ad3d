/// <summary>
/// Typing of comic text; letterWaitTime is the pause after each letter, in seconds.
/// </summary>
public class ComicsTextDraw
{
	public static float letterWaitTime = 0.05f;
}
