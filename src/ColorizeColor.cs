/*
 * Asset holding an id, the h, s, l and contrast floats, and two Colors, all defaulting to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorizeColor : ScriptableObject {
	
	public string 	id 		= null;
	public float	h		= 0f;
	public float	s		= 0f;
	public float	l		= 0f;
	public float	contrast= 0f;
	public Color	bgColor	= new Color();
	public Color	rgbColor= new Color();
}
