/*
 * Converts an HSL setting into a tint colour and writes it into a material's shader properties,
 * together with contrast and either a pattern texture or a back colour. ColorConfiguration holds
 * these values and does the conversion. The Colorize component finds the Image or SpriteRenderer
 * on its object in Awake, takes that renderer's material and source texture, and pushes the
 * configuration into the material once. It pushes it again every frame when colorizeOnUpdate is
 * set. ApplyColorConfiguration swaps in a new configuration, and ResetColorConfiguration, which
 * also runs from OnDestroy, reapplies the configuration seen in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ColorConfiguration {
	//HSL Configuration
	public float h;
	public float s;
	public float l;
	public float contrast;

	//Required for Pattern
	public Color32 backColor;
	public Texture2D pattern;

	/// <summary>
	/// HSL to RGB via chroma C, second component X and lightness offset m. Example h=30, s=50, l=0:
	/// S=0.5, L=0.5, C=0.5, H'=0.5, X=0.25, m=0.25. The first branch gives (0.5, 0.25, 0), and
	/// adding m yields (0.75, 0.5, 0.25).
	/// </summary>
	public Color HslToRgb(){
		Color hslColor = Color.black;

		float C;
		float X;
		float m;
		float Hprima;

		float S = s / 100; // % to decimal
		float L = (l + 100) / 200; // [-100, 100] --> [0, 1]

		C = (1 - Mathf.Abs(2 * L - 1)) * S;

		Hprima = h / 60;

		X = C * (1 - Mathf.Abs(Hprima % 2 - 1));

		m = L - C/2;

		if (h >= 0 && h < 60) {
			hslColor.r = C;
			hslColor.g = X;
		} 
		else if (h >= 60 && h < 120) {
			hslColor.r = X;
			hslColor.g = C;
		}
		else if (h >= 120 && h < 180) {
			hslColor.g = C;
			hslColor.b = X;
		}
		else if (h >= 180 && h < 240) {
			hslColor.g = X;
			hslColor.b = C;
		}
		else if (h >= 240 && h < 300) {
			hslColor.r = X;
			hslColor.b = C;
		}else {
			hslColor.r = C;
			hslColor.b = X;
		}

		hslColor.r += m;
		hslColor.g += m;
		hslColor.b += m;

		hslColor.a = 1;

		return hslColor;
	}

	public void SetIntoMaterial(Material material, Texture2D mainTexture){
		//Apply to the material
		material.mainTexture = mainTexture;
		material.SetColor("_HSL",this.HslToRgb());
		material.SetFloat("_Contrast",this.contrast);
		if(this.pattern != null){
			material.SetTexture("_Pattern",this.pattern);
			material.SetFloat("_ApplyPattern", 1.0f);
		}else{
			material.SetColor("_BackColor", backColor);
			material.SetFloat("_ApplyPattern", 0.0f);
		}
	}

	public void SetIntoMaterial(Material material){
		//Apply to the material
		material.SetColor("_HSL",this.HslToRgb());
		material.SetFloat("_Contrast",this.contrast);
		if(this.pattern != null){
			material.SetTexture("_Pattern",this.pattern);
			material.SetFloat("_ApplyPattern", 1.0f);
		}else{
			material.SetColor("_BackColor", backColor);
			material.SetFloat("_ApplyPattern", 0.0f);
		}
	}

}

public class Colorize : MonoBehaviour {
	public ColorConfiguration colorConfiguration;
	[HideInInspector]
	public Texture2D sourceTexture;
	public bool colorizeOnUpdate;

	private Image image;
	private SpriteRenderer spriteRenderer;

	private Material material;

	/// <summary>
	/// Holds the same object as colorConfiguration, not a copy, so later edits to that object's
	/// fields are also what a reset reapplies.
	/// </summary>
	private ColorConfiguration initialColorConfiguration;

	void Awake() {
		image = this.gameObject.GetComponent<Image>();
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();

		// An Image is preferred over a SpriteRenderer when both exist, and a sourceTexture set
		// beforehand is kept.
		if(image != null){
			if(sourceTexture == null){
				sourceTexture = this.image.sprite.texture;
			}
			material = image.material;
		}else if(spriteRenderer != null){
			if(sourceTexture == null){
				sourceTexture = this.spriteRenderer.sprite.texture;
			}
			material = spriteRenderer.material;
		}

		if(colorConfiguration != null){
			colorConfiguration.SetIntoMaterial(material);
			initialColorConfiguration = colorConfiguration;
		}
	}

	void Update(){
		if(colorizeOnUpdate && colorConfiguration != null){
			colorConfiguration.SetIntoMaterial(material);
		}
	}

	void OnDestroy(){
		this.ResetColorConfiguration();
	}

	public void ApplyColorConfiguration(ColorConfiguration newColorConfiguration){
		newColorConfiguration.SetIntoMaterial(material);
		colorConfiguration = newColorConfiguration;
	}

	public void ResetColorConfiguration(){
		this.ApplyColorConfiguration(initialColorConfiguration);
	}
}
