/// <summary>
/// The message id the next info pop-up shows; set before the pop-up opens.
/// </summary>
public static class PopupIntermediateData
{
	public static string id;

	public static void setIdPopUpInfo(string id)
	{
		PopupIntermediateData.id = id;
	}
}
