/*
 * Pairs a puppet zone with the sprite and material a girl config gives it.
 */
using System;
using UAA;
using UnityEngine;

[Serializable]
public class GirlZoneConfig {
	public PuppetZone zone;
	public Sprite sprite;
	public Material material;
}
