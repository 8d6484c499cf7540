/// <summary> File Downloader.
/// Service to Download/Read Textures and Files.
/// </summary>

using System.IO;
using UnityEngine;
using System.Collections;

public static class FileDownloader {

	#region Const
	/// <summary>
	/// Seconds, added up from Time.deltaTime, which is scaled game time, so with Time.timeScale at
	/// 0 this timeout never elapses.
	/// </summary>
	private const float TIME_OUT = 10f;
	private const string ERROR_EMPTY_RESPONSE = "EMPTY_RESPONSE";
	private const string ERROR_EMPTY_REQUEST = "EMPTY_REQUEST";
	#endregion

	#region Default Methods
	#region File
	/// <summary> Download Text File.
	/// Download a Text File from Server or try to read File from local if it's not possible.
	/// </summary>
	public static IEnumerator DownloadFile(string fullPath, OnDownloadFileFinished callback,
		bool readFromLocalBeforeServer = false, bool saveInLocalAfterDownloadFromServer = true, bool readFromLocalIfError = true) {

		// Only the file name is kept as the local key under persistentDataPath, so files with the
		// same name from different folders share one local copy.
		string rootPath = PathUtils.GetUrlPath(fullPath);
		string fileName = PathUtils.GetFileName(fullPath);

		return DownloadFile(rootPath,fileName,callback,readFromLocalBeforeServer,saveInLocalAfterDownloadFromServer,readFromLocalIfError);
	}

	/// <summary> Download Text File.
	/// Download a Text File from Server or try to read File from local if it's not possible.
	/// </summary>
	public static IEnumerator DownloadFile(string rootPath,string fileName, OnDownloadFileFinished callback,
										   bool readFromLocalBeforeServer = false, bool saveInLocalAfterDownloadFromServer = true, bool readFromLocalIfError = true) {

		// If the root, the name or the callback is empty or null, no request is made. The
		// callback, if there is one, gets ERROR_EMPTY_REQUEST.
		if (!string.IsNullOrEmpty(rootPath) && !string.IsNullOrEmpty(fileName) && callback != null) {

			//Initializations
			string response = string.Empty;
			bool error = false;
			bool readedFromServer = false;
			// A non-empty local copy skips the server completely.
			if (readFromLocalBeforeServer) {
				response = ReadFileLocal(fileName);
				readedFromServer = false;
			}
			
			//File in server
			if (string.IsNullOrEmpty(response)) {
				
				//Get file from server
				string path = PathUtils.CombineUrl(rootPath,fileName);
				// The NoCache value changes on every call so caches cannot serve an old copy. This
				// assumes the path has no query string of its own.
				string url = string.Format("{0}?NoCache={1}",path,System.DateTime.Now.ToFileTime());
				WWW www = new WWW(url);
				float elapsedTime = 0f;
				while(!www.isDone)
				{
					elapsedTime+=Time.deltaTime;
					// On timeout the loop exits with the request unfinished, and the next check
					// treats that as an error.
					if (elapsedTime>TIME_OUT) {
						break;
					}
					yield return null;
				}
				if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
					Debug.LogWarning(string.Format("[FileDownloader] {0}",www.error));
					error = true;
					response = www.error;
				} else {
					error = false;
					response = www.text;
				}
				
				//Dispose
				www.Dispose();
				// Set even when the server request failed. Only a local fallback read clears it.
				readedFromServer = true;
			}
			//File in local
			if (!error && !string.IsNullOrEmpty(response)) {
			
				//Save in local
				if (saveInLocalAfterDownloadFromServer) {
					WriteFileLocal(fileName,response);
				}
			}
			else {
			
				//Read local file
				if (readFromLocalIfError) {
					// The fallback also runs when the server answered with an empty body and no
					// error. A local copy counts as a success; if it reads nothing, response
					// becomes empty and the check below catches it.
					response = ReadFileLocal(fileName);
					readedFromServer = false;
					error = false;
				}					
			}
			
			//Error
			if (string.IsNullOrEmpty(response)) {
				// An empty final result always counts as an error, whatever the server reported.
				error = true;
				response = ERROR_EMPTY_RESPONSE;
			}

			//Send finish
			callback(error,fileName,response,readedFromServer);

		} else {
			//Send Empty Request
			if (callback != null) {
				// fileName may itself be null or empty here.
				callback(true,fileName,ERROR_EMPTY_REQUEST,false);
			}
		}
	}

	/// <summary>
	/// Callback Event.
	/// </summary>
	public delegate void OnDownloadFileFinished(bool error,string fileName,string response,bool readedFromServer);
	#endregion

	#region Texture
	/// <summary> Download Texture.
	/// Download a Texture from Server or try to read Texture from local if it's not possible.
	/// </summary>
	public static IEnumerator DownloadTexture(string fullPath, OnDownloadTextureFinished callback,
		bool readFromLocalBeforeServer = false, bool saveInLocalAfterDownloadFromServer = true, bool readFromLocalIfError = true) {

		string rootPath = PathUtils.GetUrlPath(fullPath);
		string fileName = PathUtils.GetFileName(fullPath);

		return DownloadTexture(rootPath,fileName,callback,readFromLocalBeforeServer,saveInLocalAfterDownloadFromServer,readFromLocalIfError);
	}
	
	/// <summary> Download Texture.
	/// Download a Texture from Server or try to read Texture from local if it's not possible.
	/// </summary>
	public static IEnumerator DownloadTexture(string rootPath,string fileName, OnDownloadTextureFinished callback,
		bool readFromLocalBeforeServer = false, bool saveInLocalAfterDownloadFromServer = true, bool readFromLocalIfError = true) {

		if (!string.IsNullOrEmpty(rootPath) && !string.IsNullOrEmpty(fileName) && callback != null) {
			
			//Data
			Texture2D texture = null;
			string response = string.Empty;
			
			//Initializations
			bool error = false;
			bool readedFromServer = false;
			if (readFromLocalBeforeServer) {
				texture = ReadTextureLocal(fileName);
				readedFromServer = false;
			}
			
			//File in server
			if (texture==null) {
				
				//Get file from server
				string path = PathUtils.CombineUrl(rootPath,fileName);
				string url = string.Format("{0}?NoCache={1}",path,System.DateTime.Now.ToFileTime());
				WWW www = new WWW(url);
				float elapsedTime = 0f;
				while(!www.isDone)
				{
					elapsedTime+=Time.deltaTime;
					if (elapsedTime>TIME_OUT) {
						break;
					}
					yield return null;
				}
				if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
					Debug.LogWarning(string.Format("[FileDownloader] {0}",www.error));
					error = true;
					response = www.error;
				} else {
					error = false;
					response = www.text;
					// This can return null without setting error. The else branch below then falls
					// back to the local copy.
					texture = GenerateTextureFromWWW(www);;
				}
				
				//Dispose
				www.Dispose();
				readedFromServer = true;
			}	
			//File in local
			if (!error && texture!=null) {
				
				//Save in local
				if (saveInLocalAfterDownloadFromServer) {
					// Always saved as PNG, whatever the extension in fileName.
					WriteTextureLocal(fileName,texture);
				}
			}
			else {

				//Read local file
				if (readFromLocalIfError) {
					texture = ReadTextureLocal(fileName);
					readedFromServer = false;
					error = false;
				}					
			}
			
			//Error
			if (texture==null) {
				error = true;
				response = ERROR_EMPTY_RESPONSE;
			}
			
			//Send finish
			callback(error,fileName,response,texture,readedFromServer);
			
		} else {
			//Send Empty Request
			if (callback != null) {
				callback(true,fileName,ERROR_EMPTY_REQUEST,null,false);
			}
		}
	}

	/// <summary>
	/// Callback Event.
	/// </summary>
	public delegate void OnDownloadTextureFinished(bool error,string fileName,string response,Texture2D texture,bool readedFromServer);
	#endregion
	#endregion
		
	#region IO File
	/// <summary> Write the File in local.
	/// </summary>
	public static void WriteFileLocal(string fileName, string response) {
		string path = IOUtils.CombinePath(Application.persistentDataPath, fileName);
		IOUtils.WriteFile(path,response);
	}

	/// <summary> Read the File in local.
	/// </summary>
	public static string ReadFileLocal(string fileName) {
		string response = null;
		string path = IOUtils.CombinePath(Application.persistentDataPath, fileName);
		bool success = IOUtils.ReadTextFile(path,out response);
		 // Failure is only logged. Callers treat a null or empty result as "no local copy".
		 if (!success) {
			Debug.LogWarning("[FileDownloader] Can't read local file: " + fileName);
		}
		
		return response;
	}
	#endregion
	
	#region IO Texture
	/// <summary> Write the Texture in local.
	/// </summary>
	public static void WriteTextureLocal(string fileName, Texture2D texture) {
		string path = IOUtils.CombinePath(Application.persistentDataPath, fileName);
		IOUtilsTexture.SaveTexture(texture,path,TextureEncoding.PNG);
	}
	
	/// <summary> Read the Texture in local.
	/// </summary>
	public static Texture2D ReadTextureLocal(string fileName) {
		Texture2D texture = null;
		string path = IOUtils.CombinePath(Application.persistentDataPath, fileName);
		bool success = IOUtilsTexture.ReadTexture(path,out texture);
		if (!success) {
			Debug.LogWarning("[FileDownloader] Can't read local file: " + fileName);
		} 
		
		return texture;
	}
	#endregion
	
	#region Texture Generator
	/// <summary> Generate Texture from WWW.
	/// </summary>
	private static Texture2D GenerateTextureFromWWW(WWW www) {
		
		// Each read of www.texture makes a new texture, so it is read once and destroyed once its
		// size is taken.
		Texture2D wwwTexture = (www==null) ? null : www.texture;
		if (wwwTexture==null) {
			return null;
		}
		
		Texture2D texture;
		texture = new Texture2D(wwwTexture.width, wwwTexture.height,TextureFormat.ARGB32,false);
		Object.Destroy(wwwTexture);
		texture.filterMode = FilterMode.Trilinear;
		texture.wrapMode = TextureWrapMode.Clamp;
		
		// Loads the image bytes into the new texture, whose size and format may change to match
		// the image.
		www.LoadImageIntoTexture(texture);
		// Uploads to the GPU without building mipmaps.
		texture.Apply(false);
		
		return texture;
		
	}
	#endregion
}
