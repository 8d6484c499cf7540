/*
 * Describes one garment: per-zone sprite and material overrides plus the zones it hides, both
 * applied by PuppetSetup.SetupGarment.
 */
using System.Collections.Generic;
using UAA;
using UnityEngine;

/// <summary>
/// Garment Config
/// </summary>
[System.Serializable]
public class GarmentConfigStatic : ToolConfigStatic {

	#region CONFIG
	public List<GarmentZoneConfig> zoneOverrideList = new List<GarmentZoneConfig>();
	public List<PuppetZone> zoneDeactivateList = new List<PuppetZone>();
	#endregion
}
