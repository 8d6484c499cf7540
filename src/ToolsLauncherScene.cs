/*
 * Launcher scene with one handler per tool, each loading that tool's scene through the game
 * manager. The tools are the sewing machine, cross-stitch, amigurumi and knitting needles. OnStart
 * is empty.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class ToolsLauncherScene : Scene
{

	public void OnStart()
	{

	}

	//SEWING MACHINE

	public void GoToSewingMachine()
	{
		SingletonGameObject<GameManager>.Instance.LoadLevel (ScenesDefinitions.SCENE_SEWING_MACHINE);

	}

	//CROSS-STITCH

	public void GoToCrossStitch()
	{
		SingletonGameObject<GameManager>.Instance.LoadLevel (ScenesDefinitions.SCENE_CROSS_STITCH);
	}

	//AMIGURUMIS

	public void GoToAmigurumi()
	{
		SingletonGameObject<GameManager>.Instance.LoadLevel (ScenesDefinitions.SCENE_AMIGURUMI);
	}


	//KNITTING NEEDLES

	public void GoToKnittingNeedles()
	{
		SingletonGameObject<GameManager>.Instance.LoadLevel (ScenesDefinitions.SCENE_KNITTING_NEEDLES);
	}
}
