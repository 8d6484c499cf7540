/// <summary> Utils for Colors.
/// </summary>

using UnityEngine;

/// <summary>
/// Mixes a base color with a tint and a back color, then adjusts contrast; ApplyColor chains
/// applyOverlay, applyMultiply and applyContrast in that order, and each step works on components
/// in the 0..1 range.
/// </summary>
public class ColorUtils {
	
	/// <summary> Apply Color.
	/// </summary>
	public static Color32 ApplyColor(Color32 color,Color backColor, Color hslColor,float contrast) {
		// The cast to Color32 clamps each component to 0..1 before the next step, so overlay
		// results above 1 are cut off here.
		Color32 newColor =(UnityEngine.Color32)applyOverlay(hslColor,color);
		newColor =  applyMultiply(backColor,newColor);
		newColor =  (UnityEngine.Color32)applyContrast(newColor,contrast);
		// applyContrast starts from Color.black, so its alpha is always 1; the input's own alpha
		// is put back here.
		newColor.a = color.a;
		return newColor;
	}

	/// <summary> Apply Overlay.
	/// </summary>
	public static Color applyOverlay(Color color1, Color color2) {
		Color color = Color.black;
		// The weighted luminance of color1 alone picks the branch; for example, (0.8,0.8,0.8)
		// gives 0.8 and takes the screen branch.
		float luminance1 = color1.r*0.3f+color1.g*0.59f+color1.b*0.11f;
		if (luminance1 >= 0.5f ) {
			// Worked example: color1 0.8 and color2 0.5 give 1 - 2*0.2*0.5 = 0.8.
			color.r = 1 - 2*(1- color1.r)*(1 - color2.r);
			color.g = 1 - 2*(1- color1.g)*(1 - color2.g);
			color.b = 1 - 2*(1- color1.b)*(1 - color2.b);
		}
		else {
			// This multiplies alpha too; for example, color1 0.2 and color2 0.5 give 0.2.
			color = 2f * color1 * color2;
		}
		return color;
	}

	/// <summary> Apply Multiply.
	/// </summary>
	public static Color32 applyMultiply(Color color1, Color32 color2) {
		Color32 color = Color.black;
		color = color1 * color2;
		if (color1.a == 0 || color2.a == 0) {
			color.a = 0;
		}
		return color;
	}

	/// <summary> Apply Contrast.
	/// </summary>
	public static Color applyContrast(Color color1, float contrast) {
		Color color = Color.black;
		// Pushes each channel away from 0.5; with contrast 2, 0.75 becomes 1.0 and 0.25 becomes 0.
		// Results are not clamped.
		color.r = ((color1.r - 0.5f) * contrast) + 0.5f;
		color.g = ((color1.g - 0.5f) * contrast) + 0.5f;
		color.b = ((color1.b - 0.5f) * contrast) + 0.5f;
		return color;
	}

}
