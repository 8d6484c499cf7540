/*
 * Switches to the home collection scene, first deactivating the current scene's content if it is
 * an MKBScene and turning off the GUI buttons.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class MoreAppsButton : MonoBehaviour 
{
	void Start ()
	{

	}

	public void gotoHomeCollection()
	{
		MKBScene currentScene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
		if (currentScene != null)
		{
			currentScene.DeactivateAll();
		}
		SingletonGameObject<GUIControl>.Instance.DeactivateButtons();
		SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_HOMECOLLECTION);
	}
}
