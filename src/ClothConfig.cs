/*
 * Asset describing one cloth: its colour settings plus texture and pattern paths, which are empty
 * by default.
 */
using System;
using UnityEngine;

[Serializable]
public class ClothConfig : ScriptableObject {
	public string id;
	[SerializeField]
	public ColorizeColor colorConfig = new ColorizeColor();
	public string texturePath = string.Empty;
	public string patternPath = string.Empty;
}
