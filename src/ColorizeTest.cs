/*
 * Builds three materials from named shaders at start and feeds them the sprite's texture, an HSL
 * setting and a back colour. It combines them through TextureUtils.MixTexturesIn2DTexture into a
 * new texture and shows that texture on the object's SpriteRenderer or Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorizeTest : MonoBehaviour {
	public Texture2D sourceTexture;
	public Color colorBack;
	public float h;
	public float s;
	public float l;
	public float contrast;

	private Shader multiplyTexturesShader;
	private Shader hslShader;
	private Shader colorizeMultiply;
	
	private Texture2D destTexture;
	public Material hlsMaterial;
	public Material colorizeMultiplyMaterial;
	public Material multiplyTexturesMaterial;

	private SpriteRenderer spriteRenderer;
	private Image image;
	private MaterialPropertyBlock block;

	// Use this for initialization
	void Start () {
		spriteRenderer = this.GetComponent<SpriteRenderer>();
		image = this.gameObject.GetComponent<Image>();
		hslShader = Shader.Find("Colorize/HSL");
		multiplyTexturesShader = Shader.Find("Combination/Multiply");
		colorizeMultiply = Shader.Find("Colorize/ColorizeAll");

		// Must run before the materials are set up, because their main texture is read from
		// sourceTexture. When a SpriteRenderer or Image is present, its sprite texture replaces
		// the Inspector value.
		ObtainSourceTexture();

		// These replace any materials assigned to the public fields in the Inspector.
		hlsMaterial = new Material(hslShader);
		colorizeMultiplyMaterial = new Material(colorizeMultiply);
		multiplyTexturesMaterial = new Material(multiplyTexturesShader);

		colorizeMultiplyMaterial.mainTexture = sourceTexture;
		colorizeMultiplyMaterial.SetColor("_Color", colorBack);

		hlsMaterial.mainTexture = sourceTexture;
		hlsMaterial.SetFloat("_H", h);
		hlsMaterial.SetFloat("_S", s);
		hlsMaterial.SetFloat("_L", l);
		hlsMaterial.SetFloat("_Contrast", contrast);

		destTexture = TextureUtils.MixTexturesIn2DTexture(colorizeMultiplyMaterial,hlsMaterial,multiplyTexturesMaterial);

		Paint(destTexture);
	}

	/// <summary>
	/// The three runtime materials and the generated destTexture are released.
	/// </summary>
	void OnDestroy(){
		GameObject.Destroy(hlsMaterial);
		GameObject.Destroy(colorizeMultiplyMaterial);
		GameObject.Destroy(multiplyTexturesMaterial);
		GameObject.Destroy(destTexture);
	}

	void ObtainSourceTexture(){
		if(spriteRenderer != null){
			sourceTexture = spriteRenderer.sprite.texture;
		}else if (image != null){
			sourceTexture = image.sprite.texture;
		}
	}

	void Paint(Texture2D texture){
		if(spriteRenderer != null){
			// The returned block is stored and passed back in on the next call.
			block = TextureUtils.ChangeSpriteTexture(spriteRenderer,texture,block);
		}else if (image != null){
			block = TextureUtils.ChangeSpriteTexture(image.renderer,texture,block);
		}
	}
}
