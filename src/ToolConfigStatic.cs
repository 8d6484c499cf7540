/*
 * Base asset for a tool: id, purchase flag, purchase and popup ids, action object type, two
 * sprites, a material, and a swap scale ratio that defaults to 1.
 */
using System;
using UnityEngine;
using static ActionObjectDefinitions;

[Serializable]
public class ToolConfigStatic : ScriptableObject {
	
	public string 		id;
	public bool			isPurchase;
	public PurchaseDefs purchaseId;
	public PurchasePopupDefs purchasePopupId;
	public ActionObjectType aoType;
	public Sprite		sprite;
	public Sprite		swapSprite;
	public Material		material;
	public float		swapScaleRatio = 1f;
	
}
