/*
 * Asset that indexes GAPurchaseConfig rows by purchaseId when the asset is enabled;
 * GetPurchaseConfig returns the matching row, or null if there is none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GAPurchaseToolConfig :  ScriptableObject {
	public List<GAPurchaseConfig> 	purchaseConfig 			= null;
	private Dictionary<string, GAPurchaseConfig> purchaseDictionary 	= new Dictionary<string, GAPurchaseConfig>();
	
	void OnEnable () {
		ConfigurePurchases();
	}
	
	private void ConfigurePurchases() {
		if(purchaseConfig != null && purchaseConfig.Count > 0) {
			for(int i=0; i<purchaseConfig.Count; i++) {
				// A blank itemId is replaced with the purchaseId, so a row with purchaseId X and
				// no itemId reports item X. This writes into the asset's own list entries.
				if(purchaseConfig[i].itemId == null || purchaseConfig[i].itemId == string.Empty)
					purchaseConfig[i].itemId = purchaseConfig[i].purchaseId;
				// A repeated or null purchaseId makes Add throw.
				purchaseDictionary.Add(purchaseConfig[i].purchaseId, purchaseConfig[i]);
			}
		}
	}
	
	public GAPurchaseConfig GetPurchaseConfig(string purchaseId) {
		GAPurchaseConfig purchase =  null;
		if(purchaseDictionary.TryGetValue(purchaseId, out purchase)){
			return purchase;
		}
		return null;
	}
}
