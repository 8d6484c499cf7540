/// <summary>
/// Addresses and keys of this build. The hosts are placeholders: only the paths matter when the
/// engine's HTTP setting sends every request to a local server.
/// </summary>
public static class AppDefinitions
{
	/// <summary>
	/// The billing licence key: left empty, none is made for any check.
	/// </summary>
	public const string ANDROID_LICENSE_KEY = "";

	/// <summary>
	/// The payments config version this build was made with.
	/// </summary>
	public const string CURRENT_PAYMENTS_VERSION = "1.0";

	public const string GAME_CONFIG_JSON_URL = "http://localhost/config/game_config.json";
	public const string PAYMENTS_JSON_URL = "http://localhost/config/payments_config.json";
	// The privacy policy the age gate leads to.
	public const string PRIVACY_URL = "http://localhost/privacy.html";
}
