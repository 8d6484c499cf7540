using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

/// <summary>
/// Downloads remote images and keeps them under persistentDataPath by file name; a saved copy of
/// the same version is used without asking the server.
/// </summary>
public class Texture2DLoaderManager : SingletonGameObject<Texture2DLoaderManager>
{
	private const string VERSION_KEY_PREFIX = "TEXTURE_VERSION_";

	public delegate void OnTextureLoaded(bool error, Texture2D texture);

	/// <summary>
	/// When the download fails, the saved copy is used even if it is of an older version.
	/// </summary>
	public void GetTexture(string url, string version, OnTextureLoaded callback)
	{
		string versionKey = VERSION_KEY_PREFIX + PathUtils.GetFileName(url);
		bool sameVersionSaved = PersistenceManager.ExistKey(versionKey) && PersistenceManager.GetString(versionKey) == version;

		StartCoroutine(FileDownloader.DownloadTexture(url,
			(bool error, string fileName, string response, Texture2D texture, bool readedFromServer) =>
			{
				if (!error && readedFromServer)
				{
					PersistenceManager.SaveString(versionKey, version);
				}
				if (callback != null)
				{
					callback(error, texture);
				}
			},
			sameVersionSaved, true, true));
	}
}
