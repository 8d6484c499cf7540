/*
 * Downloads images by URL in coroutines and returns them as textures through delegates. One form
 * is for plain callers; the other also passes back the button the image belongs to.
 */
using UnityEngine;
using System.Collections;
using com.CYNORIX.GameManagerFramework.Base;

public class RemoteTextureManager : SingletonGameObject<RemoteTextureManager>
{

	public delegate void loadedTexture(Texture2D texture, bool isError);
	public delegate void loadedTextureForButton(Texture2D texture, bool isError, GameObject button);
	/// <summary>
	/// Holds the URL for the coroutine being started. StartCoroutine runs the coroutine up to its
	/// first yield at once, so the WWW request reads _path before the next call can overwrite it.
	/// </summary>
	private string _path;

	public override void Initialize()
	{
		
	}

	public void GetTexture(string path, loadedTexture callback){
		_path = path;
		StartCoroutine("LoadTex", callback);
	}
	
	public void GetTextureForButton(string path, loadedTextureForButton callback, GameObject button){
		_path = path;
		StartCoroutine(LoadTexForButton(callback, button));
	}

	/// <summary>
	/// Waits for the download, then either reports an error with a null texture or loads the image
	/// into a texture and applies it before calling back. The 512x512 size is only a start, because
	/// LoadImageIntoTexture resizes the texture to the image.
	/// </summary>
	IEnumerator LoadTex(loadedTexture callback)
	{
		WWW www = new WWW(_path);		
		yield return www; // Wait for download to complete
		
		if(!string.IsNullOrEmpty(www.error)) 
		{ 
			callback(null, true);
			Debug.Log("Load TExError: " + www.error);
		}
		else
		{
			Debug.Log("Load TEx2 " + www.url);
			Texture2D texCar = null;
			
			texCar = new Texture2D(512, 512, TextureFormat.RGB24, false);
			texCar.filterMode = FilterMode.Trilinear;
			texCar.wrapMode = TextureWrapMode.Clamp;
			
			// assign the downloaded image to sprite
			www.LoadImageIntoTexture(texCar);
			if (texCar == null)
			{
				Debug.Log ("Can't find texCar");
				callback(null, true);
			}
			else 
			{
				Debug.Log ("Find texCar");
			}
			texCar.Apply();
			callback (texCar, false);
		}

		// Disposes the request after the callbacks have run.
		if (www != null)
		{
			www.Dispose();
		}
	}

	/// <summary>
	/// Same download as LoadTex, passing the button through to the callback and keeping the
	/// texture's default filter and wrap modes.
	/// </summary>
	IEnumerator LoadTexForButton(loadedTextureForButton callback, GameObject button)
	{
		WWW www = new WWW(_path);		
		yield return www; // Wait for download to complete
		
		if(!string.IsNullOrEmpty(www.error)) 
		{ 
			callback(null, true, button);
			Debug.Log("Load TExError: " + www.error);
		}
		else
		{
			Texture2D texCar = null;
			texCar = new Texture2D(512, 512, TextureFormat.RGB24, false);
			
			// assign the downloaded image to sprite
			www.LoadImageIntoTexture(texCar);
			if (texCar == null)
			{
				Debug.Log ("Can't find texCar");
				callback(null, true, button);
			}
			else 
			{
				Debug.Log ("Find texCar");
			}
			texCar.Apply();
			callback (texCar, false, button);

		}
		Debug.Log ("LLEGA AL DISPOSE!!!!");
		if (www != null)
		{
			www.Dispose();
		}
	}
	
	/// <summary>
	/// Stops every running download on this object; their callbacks are never invoked.
	/// </summary>
	public void stop()
	{
		StopAllCoroutines();
	}
}
