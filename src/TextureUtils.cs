/// <summary> Utils for Textures.
/// </summary>

using UnityEngine;

/// <summary>
/// Renders materials into GPU textures and reads the results back into Texture2D objects. Each
/// render target is first wiped to transparent white by CleanRenderTexture, using a shared texture
/// built once in the static constructor. The Mix methods draw two materials into temporary render
/// textures of the first material's main texture size, then combine them with a final shader or
/// material that gets them as _MainTex and _SecTex. The Texture2D variants call the render-texture
/// variants, copy the pixels out and destroy the render texture. Objects are destroyed with
/// DestroyImmediate in the editor and Destroy elsewhere.
/// </summary>
public class TextureUtils {

	/// <summary> White Texture. 
	/// </summary>
	private static Texture2D whiteTexture;

	#region Init
	static TextureUtils() {
		// Instantiate makes a copy, so the built-in Texture2D.whiteTexture is left unchanged.
		// Every pixel of the copy is then set to white with zero alpha.
		whiteTexture = Object.Instantiate(Texture2D.whiteTexture);

		for (int x = 0; x < whiteTexture.width; x++) {
			for (int y = 0; y < whiteTexture.height; y++) {
				whiteTexture.SetPixel(x, y, new Color(1,1,1,0));
			}
		}

		// Sends the SetPixel changes to the GPU without rebuilding mipmaps; Blit reads from the
		// GPU copy.
		whiteTexture.Apply(false);
	}
	#endregion

	#region Core
    /// <summary>
    /// Utility function clear any rendertexture to transparent.
    /// Useful for initializing textures.
    /// </summary>
    private static RenderTexture CleanRenderTexture(RenderTexture texture) {
        // Blit stretches the small source over the whole target, so every pixel becomes (1,1,1,0)
        // whatever the target size.
        Graphics.Blit(whiteTexture, texture);
        return texture;
    }
	#endregion

	#region Public Mix
    /// <summary> Mix 2 Effects in 1 new Texture2D
    /// </summary>
	public static Texture2D MixTexturesIn2DTexture(Material Material1,Material Material2,Shader FinalOperationShader,Vector2 offset,Vector2 scale) {
		
		//Get Render Texture
		RenderTexture renderTexture = MixTexturesInRenderTexture(Material1,Material2,FinalOperationShader,offset,scale);
		
		//Transform in Texture2D
		Texture2D oTexture2D = new Texture2D(renderTexture.width,renderTexture.height,TextureFormat.ARGB32,false);
		// ReadPixels reads from whichever render texture is active, so it is set just before the
		// read and reset to null just after.
		RenderTexture.active = renderTexture;
		oTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0,false);
		RenderTexture.active = null;
		// Uploads the read pixels so the returned texture can be drawn.
		oTexture2D.Apply();
		
		//Release
		if (Application.isEditor) {
			Object.DestroyImmediate(renderTexture); 
		}
		else {
			Object.Destroy(renderTexture); 
		}
		
		//Return
		return oTexture2D;
	}
	
    /// <summary> Mix 2 Effects in 1 new Texture2D
    /// </summary>
	public static Texture2D MixTexturesIn2DTexture(Material Material1,Material Material2,Material FinalOperationMat) {
	
		//Get Render Texture
		RenderTexture renderTexture = MixTexturesInRenderTexture(Material1,Material2,FinalOperationMat);
		
		//Transform in Texture2D
		Texture2D oTexture2D = new Texture2D(renderTexture.width,renderTexture.height,TextureFormat.ARGB32,false);
		RenderTexture.active = renderTexture;
		oTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0,false);
		RenderTexture.active = null;
		oTexture2D.Apply();
		
		//Release
		if (Application.isEditor) {
			Object.DestroyImmediate(renderTexture); 
		}
		else {
			Object.Destroy(renderTexture); 
		}
		
		//Return
		return oTexture2D;
	}

	/// <summary> Mix 2 Effects
	/// </summary>
	public static RenderTexture MixTexturesInRenderTexture(Material Material1,Material Material2,Shader FinalOperationShader,Vector2 offset,Vector2 scale) {
	
		// Material1 must have a main texture, because its size sets the size of every target.
		// Material2's texture is stretched to that size.
		int width = Material1.mainTexture.width;
		int height = Material1.mainTexture.height;

		//RenderTexture
	    RenderTexture Texture1 = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default);
		// Textures from the temporary pool may still hold old contents, so each one is cleared
		// before it is drawn into.
		Texture1 = CleanRenderTexture(Texture1);
		Graphics.Blit(Material1.mainTexture, Texture1, Material1);
		RenderTexture Texture2 = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default);
		Texture2 = CleanRenderTexture(Texture2);
		Graphics.Blit(Material2.mainTexture, Texture2, Material2);
		
		//Material
		Material finalMat = new Material(FinalOperationShader);
		// The final shader has to declare these property names to receive both layers. The Vector2
		// values are sent as vectors whose z and w are 0.
		finalMat.SetTexture("_MainTex",Texture1);
		finalMat.SetTexture("_SecTex", Texture2);
		finalMat.SetVector("_Offset",offset);
		finalMat.SetVector("_Scale",scale);
		
		//Result
		RenderTexture final = new RenderTexture(width, height, 0, RenderTextureFormat.Default);
		final = CleanRenderTexture(final);
		
		//Blit
		Graphics.Blit(Texture1, final, finalMat);
		
		//Release
		if (Application.isEditor) {
			// finalMat is created on each call, so it is destroyed here after the blit.
			Object.DestroyImmediate(finalMat);
		}
		else {
			Object.Destroy(finalMat); 
		}
		
		RenderTexture.ReleaseTemporary(Texture1);
		RenderTexture.ReleaseTemporary(Texture2);
		
		if (Application.isEditor) {
			Object.DestroyImmediate(Texture1); 
			Object.DestroyImmediate(Texture2); 
		}
		else {
			Object.Destroy(Texture1); 
			Object.Destroy(Texture2); 
		}
		
		return final;
	}

	/// <summary> Mix 2 Effects
	/// </summary>
	public static RenderTexture MixTexturesInRenderTexture(Material Material1,Material Material2,Material FinalOperationMat) {

		int width = Material1.mainTexture.width;
		int height = Material1.mainTexture.height;
		
		//RenderTexture
	    RenderTexture Texture1 = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default);
		Texture1 = CleanRenderTexture(Texture1);
		Graphics.Blit(Material1.mainTexture, Texture1, Material1);
		RenderTexture Texture2 = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default);
		Texture2 = CleanRenderTexture(Texture2);
		Graphics.Blit(Material2.mainTexture, Texture2, Material2);
		
		// These texture bindings are written onto the caller's material and stay there after the
		// call. No offset or scale is set in this overload, and the material is not destroyed.
		FinalOperationMat.SetTexture("_MainTex",Texture1);
		FinalOperationMat.SetTexture("_SecTex", Texture2);
		
		//Result
		RenderTexture final = new RenderTexture(width, height, 0, RenderTextureFormat.Default);
		final = CleanRenderTexture(final);
		
		//Blit
		Graphics.Blit(Texture1, final, FinalOperationMat);
		
		//Release
		RenderTexture.ReleaseTemporary(Texture1);
		RenderTexture.ReleaseTemporary(Texture2);
		
		if (Application.isEditor) {
			Object.DestroyImmediate(Texture1); 
			Object.DestroyImmediate(Texture2); 
		}
		else {
			Object.Destroy(Texture1); 
			Object.Destroy(Texture2); 
		}
		
		return final;
	}
	#endregion


	#region Utils
    /// <summary> Set Texture Sprite. 
    /// </summary>
	public static MaterialPropertyBlock ChangeSpriteTexture(Renderer spriteRenderer,Texture2D texture,MaterialPropertyBlock block = null) {
    	if (block == null) {
    		block = new MaterialPropertyBlock();
    	}
    	// Clear drops any properties left from an earlier call, so the block holds only the new
    	// _MainTex. Passing back the returned block avoids a new allocation on each call.
    	block.Clear();
    	block.AddTexture("_MainTex", texture);
    	spriteRenderer.SetPropertyBlock(block);
    	return block;
    }
    #endregion

	#region Generators
	/// <summary> Generate Texture.
	/// </summary>
	public static Texture2D GenerateTexturesFromMaterial(Material Material1) {
		
		//Exec
		int width = Material1.mainTexture.width;
		int height = Material1.mainTexture.height;
		
		//RenderTexture
		RenderTexture renderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.Default);
		// Works like the Mix variants but with one material and a single blit. The readback below
		// follows the same active-texture order.
		renderTexture = CleanRenderTexture(renderTexture);
		Graphics.Blit(Material1.mainTexture, renderTexture, Material1);
		
		//Transform in Texture2D
		Texture2D oTexture2D = new Texture2D(renderTexture.width,renderTexture.height,TextureFormat.ARGB32,false);
		RenderTexture.active = renderTexture;
		oTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0,false);
		RenderTexture.active = null;
		oTexture2D.Apply();
		
		//Release
		if (Application.isEditor) {
			Object.DestroyImmediate(renderTexture); 
		}
		else {
			Object.Destroy(renderTexture); 
		}
		
		//Return
		return oTexture2D;
	}
	#endregion
}
