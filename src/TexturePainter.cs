/*
 * Every frame, pushes HSL and contrast values into copies of two materials and mixes them with a
 * temporary material built from finalOperation into a new texture. The result is shown on the
 * target renderer, in edit mode as well, and the previous frame's texture is destroyed first.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class TexturePainter : MonoBehaviour {

	public Material mat1;
	public Material mat2;
	public Shader finalOperation;


	public Texture texture;
	public Renderer render;
	private MaterialPropertyBlock block;

	public float defaultSpritePixelPerUnit = 100;
	public Vector2 SpritePivot = new Vector2(.5f,.5f);

	/// <summary>
	/// Packed as x = H, y = S, z = L, w = contrast.
	/// </summary>
	public Vector4 HSL1 = Vector3.zero;
	public Vector4 HSL2 = Vector3.zero;
	public Vector2 secondaryOffset = Vector2.zero;
	public Vector2 secondaryScale = Vector2.one;

	// Use this for initialization
	void Start () {
		// Copies are made so that the per-frame SetFloat calls do not change the material assets.
		mat1 = Instantiate(mat1);
		mat2 = Instantiate(mat2);
	}
	
	// Update is called once per frame
	void Update () {
		if(render == null){
			render = this.renderer;
		}

		mat1.SetFloat("_H",HSL1.x);
		mat1.SetFloat("_S",HSL1.y);
		mat1.SetFloat("_L",HSL1.z);
		mat1.SetFloat("_Contrast",HSL1.w);

		mat2.SetFloat("_H",HSL2.x);
		mat2.SetFloat("_S",HSL2.y);
		mat2.SetFloat("_L",HSL2.z);
		mat2.SetFloat("_Contrast",HSL2.w);

		Material finalColorizeMat = new Material(finalOperation);

		finalColorizeMat.SetVector("_Offset", secondaryOffset);
		finalColorizeMat.SetVector("_Scale", secondaryScale);
		
		DestroyObject(texture);
		
		texture = TextureUtils.MixTexturesIn2DTexture(mat1,mat2,finalColorizeMat);

		Paint(render,texture);

		DestroyObject(finalColorizeMat);
	}

	private void DestroyObject(UnityEngine.Object obj)
	{
		if (obj == null)
			return;
		
		if (Application.isEditor && !Application.isPlaying) {
			GameObject.DestroyImmediate(obj);
		}
		else
		{
			GameObject.Destroy(obj);
		}
	}

	void Paint(Renderer render, Texture texture){
		if(this.render is SpriteRenderer){
			SpriteRenderer spriteRenderer = render as SpriteRenderer;
			if(spriteRenderer.sprite == null){
				// Made only when the renderer has no sprite, using the full texture rect,
				// SpritePivot and defaultSpritePixelPerUnit. A 256x128 texture at 100 pixels per
				// unit gives a sprite of 2.56 by 1.28 units.
				spriteRenderer.sprite = Sprite.Create(texture as Texture2D,new Rect(0,0,texture.width,texture.height),this.SpritePivot,this.defaultSpritePixelPerUnit);
			}
			block = TextureUtils.ChangeSpriteTexture(render as SpriteRenderer,texture as Texture2D,block);
		}else{
			// In edit mode sharedMaterial is used, because Renderer.material would create a new
			// material instance.
			if(Application.isEditor && !Application.isPlaying){
				this.render.sharedMaterial.mainTexture = texture;
			}else{
				this.render.material.mainTexture = texture;
			}
		}
	}
}
