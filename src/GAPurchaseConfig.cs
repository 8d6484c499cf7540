/// <summary>
/// One purchase row: its id, the item id reported for it, and item and cart types, which default to
/// UNKNOWNTYPE and SHOP.
/// </summary>
[System.Serializable]
public class GAPurchaseConfig {

	public string 		purchaseId	= null;
	public string 		itemId		= null;
	public GAItemType 	itemType	= GAItemType.UNKNOWNTYPE;
	public GACartType	cartType	= GACartType.SHOP;
}
