/*
 * Splash scene. On start it clears the HomeCollectionFirstTime flag, plays the fade-out, and waits
 * for it to finish.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using System.Collections;

public class Splash : MKBScene {
	
	public Animator SplashImage;


	public void Start () {
	
		StartCoroutine ("GoNextScene");
		PersistenceManager.SaveExecBool ("HomeCollectionFirstTime", false);
	}

	public IEnumerator GoNextScene()
	{
		SplashImage.Play("Fade_Out", 0);
		yield return StartCoroutine( SplashImage.WhilePlaying("Fade_Out", 0, 1) );
		// AppConfig selects the next scene: the home collection when INITIAL_SCENE_HOME_COLLECTION
		// is set, otherwise the title scene.
		if (AppConfig.INITIAL_SCENE_HOME_COLLECTION)
		{
			SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_HOMECOLLECTION);
		}
		else
		{
			SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_TITLE);
		}
	}
}
