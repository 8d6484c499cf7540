/// <summary>
/// Message ids of the info pop-ups, looked up in LocalizationManager.
/// </summary>
public static class InfoLocalizationDefs
{
	/// <summary>
	/// Each value repeats its constant's name and must match a key in the Localization resource,
	/// because getMessage returns an id it has no text for unchanged, so a missing entry shows this
	/// string.
	/// </summary>
	public const string PHOTO_CONFIRMATION = "PHOTO_CONFIRMATION";
	public const string PHOTO_ERROR = "PHOTO_ERROR";
	public const string PURCHASE_ERROR = "PURCHASE_ERROR";
	public const string PURCHASE_OK = "PURCHASE_OK";
	public const string RESTORE_ERROR = "RESTORE_ERROR";
	public const string RESTORE_OK = "RESTORE_OK";
	public const string SHOP_ERROR = "SHOP_ERROR";
	/// <summary>
	/// Two separate ids, each needing its own text in the device's language or in English.
	/// </summary>
	public const string UPDATE_MESSAGE_1 = "UPDATE_MESSAGE_1";
	public const string UPDATE_MESSAGE_2 = "UPDATE_MESSAGE_2";
	public const string VIDEO_ERROR = "VIDEO_ERROR";
}
