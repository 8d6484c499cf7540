using UnityEngine;

/// <summary>
/// The tint of a knit block, as ColorUtils.ApplyColor takes it (the values of ColorConfiguration
/// once its HSL is turned to a colour).
/// </summary>
public class ColorValues {

	public Color backColor;
	public Color hslColor;
	public float contrast;
}
