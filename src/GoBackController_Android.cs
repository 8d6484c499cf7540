/*
 * Maps Escape, which Unity reports for the Android back button, to navigation each frame: it quits
 * from the home or title scene, loads home from any other scene except splash, and does nothing on
 * splash.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class GoBackController_Android : MonoBehaviour {

	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }
	}

    void GoBack()
    {
        if (Application.loadedLevelName == ScenesDefinitions.MENU_HOME || Application.loadedLevelName == ScenesDefinitions.SCENE_TITLE)
        {
            Application.Quit();
        }
        else if (Application.loadedLevelName != ScenesDefinitions.SCENE_SPLASH)
        {
            SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.MENU_HOME);
        }
    }
}
