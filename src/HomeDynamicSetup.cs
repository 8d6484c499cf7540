/*
 * Prepares the home screen on start: it locks the scene and GUI buttons, then either plays a
 * one-time help animation or restores the scroll position. Both paths end by reactivating the
 * scene and GUI buttons. The help path also saves the first-run key, so later runs take the
 * restore path.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;


public class HomeDynamicSetup : MonoBehaviour
{

	public AnimatorHelp help;
	[RedNull]
	public RectTransform scrollContent;
	public ScrollPositionConfig[] scrollPositions;
	
	
	void Start()
	{
		MKBScene scene = GetScene();
		
		if(scene != null) {
			scene.DeactivateAll();
		}
		
		GUIControl.Instance.DeactivateButtons();
		Initialize();
	}

	private MKBScene GetScene()
	{
		return GetComponent<MKBScene>();
	}

	public ScrollPositionConfig GetScrollPositionConfig(string sceneName)
	{
		ScrollPositionConfig result = null;
		// Linear search that stops at the first scene match and returns null when nothing matches.
		for(int index = 0; (index < scrollPositions.Length) && (result == null); index++ )
		{
			if(scrollPositions[index].scene == sceneName)
			{
				result = scrollPositions[index];
			}
		}
		return result;
	}

	protected void Initialize()
	{
		Debug.Log ("Ejecutamos Help");

		// After the first run, or when there is no help, the help is skipped and the scroll is
		// restored instead.
		if(PersistenceManager.ExistExecKey(PersistenceManager.HOME_FIRST_EXEC) || help == null){
			RepositionScrollFromConfig();
		} else {
			StartCoroutine("_PlayHelpAnimatorCor");
		}
	}

	private void RepositionScrollFromConfig()
	{
		if(scrollContent != null)
		{
			// The entry is looked up with PersistenceManager.HOME_LAST_SCENE; without a match the
			// scroll keeps its current position.
			ScrollPositionConfig config = GetScrollPositionConfig(PersistenceManager.HOME_LAST_SCENE);
			
			if(config != null)
			{
				scrollContent.anchoredPosition = config.position;
			}
		}

		MKBScene scene = GetScene();
		
		if(scene != null) {
			scene.ActivateAll();
		}
		GUIControl.Instance.ActivateButtons();
	}

	/// <summary>
	/// Corrutina encargada de lanzar la animación de ayuda
	/// </summary>
	/// <returns>The play help animator cor.</returns>
	IEnumerator _PlayHelpAnimatorCor()
	{
		if(help != null) { //Tuto
			
			MKBScene _scene = GetScene();
			
			if(_scene != null)
			{
				_scene.DeactivateAll();
			}
			GUIControl.Instance.DeactivateButtons();
			help.Play();
			// Polled once per frame until the help reports it has stopped playing.
			while(help.IsPlaying())
			{
				yield return new WaitForEndOfFrame();
			}
			help.Stop();
			if(_scene != null) {
				_scene.ActivateAll();
			}
			GUIControl.Instance.ActivateButtons();
		}
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		yield return null;
	}


	/// <summary>
	/// Inspector entry pairing a scene name with an anchored scroll position.
	/// </summary>
	[System.Serializable]
	public class ScrollPositionConfig {
		public string scene;
		public Vector2 position;
	}
}
