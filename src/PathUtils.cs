/// <summary>
/// Splits and joins URL paths with '/' only; a query string is not handled.
/// </summary>
public static class PathUtils
{
	/// <summary>
	/// The part before the last '/', e.g. "http://host/config" for "http://host/config/game.json";
	/// empty when there is no '/'.
	/// </summary>
	public static string GetUrlPath(string fullPath)
	{
		if (string.IsNullOrEmpty(fullPath))
		{
			return string.Empty;
		}
		int index = fullPath.LastIndexOf('/');
		return index < 0 ? string.Empty : fullPath.Substring(0, index);
	}

	/// <summary>
	/// The part after the last '/', or the whole text when there is none.
	/// </summary>
	public static string GetFileName(string fullPath)
	{
		if (string.IsNullOrEmpty(fullPath))
		{
			return string.Empty;
		}
		return fullPath.Substring(fullPath.LastIndexOf('/') + 1);
	}

	/// <summary>
	/// Joins with exactly one '/' between the two parts.
	/// </summary>
	public static string CombineUrl(string rootPath, string fileName)
	{
		return rootPath.TrimEnd('/') + "/" + fileName.TrimStart('/');
	}
}
