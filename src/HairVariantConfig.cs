/*
 * Links a hair variant to the GameObject PuppetSetup shows for it.
 */
using System;
using UAA;
using UnityEngine;

[Serializable]
public class HairVariantConfig {
	public HairVariant hairVariant;
	public GameObject gameObject;
}
