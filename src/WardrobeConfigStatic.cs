/*
 * Holds an ordered garment list that fills the garment scroll and that PuppetSetup.SetupWardrobe
 * applies in order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Garment Wardrobe Config
/// </summary>
public class WardrobeConfigStatic : ToolConfigStatic {

	#region CONFIG
	public List<GarmentConfigStatic> garmentList = new List<GarmentConfigStatic>();
	#endregion
}
