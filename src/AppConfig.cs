/// <summary>
/// Build-wide switches.
/// </summary>
public static class AppConfig
{
	/// <summary>
	/// True: the splash goes to the home collection (more apps) first; false: to the title page.
	/// </summary>
	public static bool INITIAL_SCENE_HOME_COLLECTION = false;
}
