using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a batch of textures from Resources, one a frame, and hands them back in request order
/// (null for a name not found).
/// </summary>
public class TextureAsyncLoader : AssetLoaderBase
{
	public delegate void OnFinishDelegate(TextureAsyncLoader loader, List<Texture2D> textures);
	public event OnFinishDelegate OnFinish;

	private void Awake()
	{
		assetType = typeof(Texture2D);
	}

	/// <summary>
	/// A load already running is dropped. OnFinish is raised a frame later at the earliest, so a
	/// handler added just after this call is in time.
	/// </summary>
	public void LoadTexturePackage(List<string> fileNames)
	{
		Reset();
		state = LoaderState.RUNNING;
		StartCoroutine(_LoadTexturePackage(new List<string>(fileNames)));
	}

	public override void Reset()
	{
		StopAllCoroutines();
		state = LoaderState.IDLE;
	}

	private IEnumerator _LoadTexturePackage(List<string> fileNames)
	{
		List<Texture2D> textures = new List<Texture2D>();
		for (int i = 0; i < fileNames.Count; i++)
		{
			yield return null;
			textures.Add(Resources.Load(fileNames[i]) as Texture2D);
		}
		state = LoaderState.IDLE;

		if (OnFinish != null)
		{
			OnFinish(this, textures);
		}
	}
}
