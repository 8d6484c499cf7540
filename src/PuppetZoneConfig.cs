/*
 * Maps a puppet zone to its SpriteRenderer; PuppetSetup builds its zone lookup from these entries.
 */
using System;
using UnityEngine;

[Serializable]
public class PuppetZoneConfig {
	public PuppetZone zone;
	public SpriteRenderer zoneRenderer;
}
