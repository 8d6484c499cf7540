/*
 * Launcher scene whose handlers load the customers scene or SCENE_ESCAPARATE through the game
 * manager; OnStart does nothing.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class TestEscaparateCustomersLauncher : Scene
{

	public void OnStart()
	{

	}


	public void GoToCustomers()
	{
		SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_CUSTOMERS);

	}

	public void GoToEscaparate()
	{
		SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_ESCAPARATE);

	}
}
