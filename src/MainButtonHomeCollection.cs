/*
 * Leaves the home collection for the game. When the home collection is the initial scene, the
 * first visit goes to the title scene and later visits go to the home menu; otherwise it always
 * goes to the home menu.
 */
using UnityEngine;

public class MainButtonHomeCollection : MonoBehaviour {

	private bool firsTime;

	public void goToHome()
	{
		if (AppConfig.INITIAL_SCENE_HOME_COLLECTION) 
		{
			if (!PersistenceManager.GetExecBool("HomeCollectionFirstTime")) 
			{
				PersistenceManager.SaveExecBool("HomeCollectionFirstTime", true);
				LoadLevel(ScenesDefinitions.SCENE_TITLE);
			} 
			else 
			{
				LoadLevel (ScenesDefinitions.MENU_HOME);
			}
		} 
		else 
		{
			LoadLevel (ScenesDefinitions.MENU_HOME);
		}
	}

	/// <summary>
	/// Ignores the request while the game manager is already loading a level.
	/// </summary>
	private void LoadLevel(string _level)
	{
		if (!com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<com.CYNORIX.GameManagerFramework.Base.GameManager>.Instance.isLoading)
		{
			com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<com.CYNORIX.GameManagerFramework.Base.GameManager>.Instance.LoadLevel(_level);
		}
	}

}
