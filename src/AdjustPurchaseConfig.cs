/// <summary>
/// One Inspector row that pairs a purchase id with the PurchaseEvent category it is reported as.
/// </summary>
[System.Serializable]
public class AdjustPurchaseConfig  {

	public string 			purchaseId		= null;
	public PurchaseEvent	purchaseEvent	= PurchaseEvent.NONE;
}
