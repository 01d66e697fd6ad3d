/// <summary>
/// Comic text shown in 3D; currentShow is the number of the text to show next.
/// </summary>
public class GUI3DText
{
	public static int currentShow;
}
