/*
 * Asset that maps purchase ids to PurchaseEvent categories. The serialized list is copied into a
 * dictionary when the asset is enabled, and lookups of unlisted ids fall back to NONE.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AdjustPurchaseEventsConfig :  ScriptableObject {
	public string 							id				= null;
	public List<AdjustPurchaseConfig> 		purchaseConfig 	= null;
	
	private Dictionary<string, PurchaseEvent> 	purchaseEventsDictionary 	= new Dictionary<string, PurchaseEvent>();
	
	
	void OnEnable () {
		ConfigurePurchases();
	}
	
	private void ConfigurePurchases() {
		if(purchaseConfig != null && purchaseConfig.Count > 0) {
			for(int i=0; i<purchaseConfig.Count; i++) {
				// Dictionary.Add throws on a repeated or null purchaseId, which stops the rest of
				// the list from being added.
				purchaseEventsDictionary.Add(purchaseConfig[i].purchaseId, purchaseConfig[i].purchaseEvent);
			}
		}
	}
	
	public PurchaseEvent GetPurchaseEvent(string purchaseId) {
		PurchaseEvent purchaseEvent =  PurchaseEvent.NONE;
		if(purchaseEventsDictionary.TryGetValue(purchaseId, out purchaseEvent)){
			return purchaseEvent;
		}
		return PurchaseEvent.NONE;
	}
	
}
