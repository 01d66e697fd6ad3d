/// <summary>
/// String checks for paths and file names.
/// </summary>
public static class StringUtils
{
	const string notInFileName = "<>:\"/\\|?*";

	public static bool CheckASCIIPath(string path)
	{
		foreach (char c in path)
			if (c >= 128) return false;
		return true;
	}

	/// <summary>Drops the characters a file name may not hold.</summary>
	public static string getFileName(string name)
	{
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		foreach (char c in name)
			if (c >= 32 && notInFileName.IndexOf(c) < 0) result.Append(c);
		return result.ToString();
	}

	public static string removeSlashesSpaces(string text)
	{
		return text.Replace('\\', '/').Replace(" ", string.Empty);
	}
}
