/*
 * Describes one girl through skin material, puppet type, hair variant, per-zone overrides and
 * zones to hide; the skin, hair and zone fields are applied by PuppetSetup.SetupGirl.
 */
using System.Collections.Generic;
using UAA;
using UnityEngine;

/// <summary>
/// Girl Config
/// </summary>
[System.Serializable]
public class GirlConfigStatic : ToolConfigStatic {

	#region CONFIG
	public Material skinMaterial;
	public PuppetType puppetType;
	public HairVariant hairVariant;
	public List<GirlZoneConfig> zoneOverrideList;
	public List<PuppetZone> zoneDeactivateList;
	#endregion
}
