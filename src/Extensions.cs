/// <summary>
/// Small array helpers.
/// </summary>
public static class Extensions
{
	public static bool Contains<T>(this T[] array, T item)
	{
		return array != null && System.Array.IndexOf(array, item) >= 0;
	}
}
