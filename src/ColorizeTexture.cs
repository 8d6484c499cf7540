/*
 * Renders a stack of colourized layers into one texture and shows it on the object's
 * SpriteRenderer or Image. Each Layer pairs a source texture with a back colour, HSL values and
 * contrast. Initialize finds the renderer and creates the combining material, plus a dedicated
 * material when the renderer is an Image. CombineLayers renders the layers one by one through the
 * combining material, feeding each result into the next. Colorize swaps the result into
 * destTexture and paints it, at start and optionally every frame. This happens in play mode, or in
 * the editor when applyOnEditMode is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Layer{
	public Texture2D sourceTexture;
	public Color colorBack = Color.white;
	public float h;
	/// <summary>
	/// Defaults for a new layer: 50% saturation, lightness 0 (the midpoint), contrast 1.5 and a
	/// white back colour.
	/// </summary>
	public float s = 50;
	public float l;
	public float contrast = 1.5f;

	public Layer(Texture2D texture){
		this.sourceTexture = texture;
	}
}

[ExecuteInEditMode]
public class ColorizeTexture : MonoBehaviour {
	public bool applyOnEditMode;
	public bool colorizeOnUpdate;

	public bool colorizeOnStart = true;

	public List<Layer> layers = new List<Layer>();

	private Shader multiplyTexturesShader;
	private Shader hslShader;
	private Shader colorizeMultiply;
	private Shader combinationTexturesShader;

	public Texture2D destTexture;

	public Material newMaterial;
	public Material combinationTexturesMaterial;

	private SpriteRenderer spriteRenderer;
	private Image image;

	private MaterialPropertyBlock block;

	protected virtual void Start () {
		Initialize();

		if(this.executeCondition() && colorizeOnStart){
			this.Colorize();
		}
	}

	void Update(){
		if(this.executeCondition() && colorizeOnUpdate){
			ObtainSourceTexture();
			this.Colorize();
		}
	}

	void OnDestroy(){
		DestroyObject(newMaterial);
		DestroyObject(combinationTexturesMaterial);
		DestroyObject(destTexture);
	}

	protected void Initialize(){
		spriteRenderer = this.GetComponent<SpriteRenderer>();
		image = this.gameObject.GetComponent<Image>();
		combinationTexturesShader = Shader.Find("Combination/CombineTextures");

		ObtainSourceTexture();

		combinationTexturesMaterial = new Material(combinationTexturesShader);
		
		if(image != null){
			Shader shader = Shader.Find("Sprites/Transparent Unlit");
			newMaterial = new Material(shader);
			image.material = newMaterial;
		}
	}

	/// <summary>
	/// Adds a layer from the sprite's texture only while the list is empty, so it can be called
	/// every frame; the SpriteRenderer is preferred over the Image.
	/// </summary>
	protected void ObtainSourceTexture(){
		if(spriteRenderer != null && layers.Count == 0){
			layers.Add(new Layer(spriteRenderer.sprite.texture));
		}else if (image != null && layers.Count == 0){
			layers.Add(new Layer(image.sprite.texture));
		}
	}

	protected Texture2D CombineLayers(){
		Texture2D combinedTexture = null;

		if(layers != null && layers.Count > 0){
			// Works from the last layer to the first; each result is passed as the texture over
			// the next layer and then destroyed. With three layers, layer 2 renders alone, layer 1
			// renders over it and layer 0 renders over that, and layer 0's texture is returned. An
			// empty list returns null.
			for (int i = layers.Count - 1; i >= 0; i--) {
				Layer currentLayer = layers[i];
				Texture2D textureToDestroy = combinedTexture;

				combinedTexture = this.ColorizeLayer(currentLayer,combinedTexture);

				DestroyObject(textureToDestroy);
			}
		}

		return combinedTexture;
	}

	private Texture2D ColorizeLayer(Layer layer, Texture2D textureOver){
		combinationTexturesMaterial.mainTexture = layer.sourceTexture;
		combinationTexturesMaterial.SetColor("_BackColor",layer.colorBack);
		combinationTexturesMaterial.SetColor("_HSL",this.generateHSLColor(layer.h,layer.s,layer.l));
		combinationTexturesMaterial.SetFloat("_Contrast",layer.contrast);
		if(textureOver != null){
			combinationTexturesMaterial.SetTexture("_SecTex",textureOver);
			combinationTexturesMaterial.SetFloat("_NormalFactor", 1.0f);
		}else{
			// Without a texture over, _NormalFactor is 0 and _SecTex keeps whatever an earlier
			// pass bound.
			combinationTexturesMaterial.SetFloat("_NormalFactor", 0.0f);
		}

		return TextureUtils.GenerateTexturesFromMaterial(combinationTexturesMaterial);
	}

	protected void Colorize(){
		// The previous result is destroyed before a new one is built, so repeated calls do not
		// pile up textures.
		DestroyObject(destTexture);
		destTexture = this.CombineLayers();

		Paint(destTexture);
	}

	protected void Paint(Texture2D texture){
		if(spriteRenderer != null){
			block = TextureUtils.ChangeSpriteTexture(spriteRenderer,texture,block);
		}else if (image != null){
			newMaterial.mainTexture = texture;
		}
	}

	private void DestroyObject(UnityEngine.Object obj)
	{
		if (obj == null)
			return;

		// Outside play mode Unity does not allow Destroy, so the editor path destroys immediately.
		if (Application.isEditor && !Application.isPlaying) {
			GameObject.DestroyImmediate(obj);
		}
		else
		{
			GameObject.Destroy(obj);
		}
	}

	private bool executeCondition(){
		if ((applyOnEditMode && Application.isEditor) || Application.isPlaying) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same conversion as ColorConfiguration.HslToRgb. Example H=240, S=100, L=0: C=1, H'=4, X=0,
	/// m=0, giving pure blue (0, 0, 1).
	/// </summary>
	private Color generateHSLColor(float H, float S, float L){
		Color hslColor = Color.black;

		float C;
		float X;
		float m;
		float Hprima;

		S /= 100; // % to decimal
		L = (L + 100) / 200; // [-100, 100] --> [0, 1]

		C = (1 - Mathf.Abs(2 * L - 1)) * S;

		Hprima = H / 60;

		X = C * (1 - Mathf.Abs(Hprima % 2 - 1));

		m = L - C/2;

		if (H >= 0 && H < 60) {
			hslColor.r = C;
			hslColor.g = X;
		} 
		else if (H >= 60 && H < 120) {
			hslColor.r = X;
			hslColor.g = C;
		}
		else if (H >= 120 && H < 180) {
			hslColor.g = C;
			hslColor.b = X;
		}
		else if (H >= 180 && H < 240) {
			hslColor.g = X;
			hslColor.b = C;
		}
		else if (H >= 240 && H < 300) {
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

	private void DestroyLayers(){
		if(layers != null && layers.Count > 0){
			foreach(Layer layer in layers){
				GameObject.DestroyImmediate(layer.sourceTexture);
			}
			layers.Clear();
		}
	}
}
