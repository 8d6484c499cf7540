/*
 * Title scene that offers one action: loading the home menu scene through the game manager.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

public class AppTitlePage : MKBScene {

	public void OnStart() {}

	public void gotoHome() {
		SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.MENU_HOME);
	}
}
