/*
 * Pairs a puppet zone with the sprite and material a garment gives it.
 */
using System;
using UAA;
using UnityEngine;

[Serializable]
public class GarmentZoneConfig {
	public PuppetZone zone;
	public Sprite sprite;
	public Material material;
}
