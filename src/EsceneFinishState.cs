/*
 * Final step of the scene. It disables the GUI buttons, hides the tool scroll with its out
 * animation, waits timeToWinGame seconds and then calls WinGame. With the default of 5 seconds,
 * the home menu loads after 5 plus endSceneTime seconds.
 */
using UnityEngine;
using System.Collections;

using com.CYNORIX.GameManagerFramework.Base;

public class EsceneFinishState : SceneStateBase {
    private EscaparateScene _sceneRef;
    public Transform starsParent;
	public float timeToWinGame = 5f;

    public override void InitState()
    {
        base.InitState();

        SingletonGameObject<GUIControl>.Instance.DeactivateButtons();

        _sceneRef = (EscaparateScene)gameData;

        // Started by name, so the string must match the coroutine method's name.
        StartCoroutine("FinishScene");
    }

    private IEnumerator FinishScene()
    {
        _sceneRef.dynamicSetup.HideScrollFromToolGroupAnim(stateId);
        yield return new WaitForSeconds(timeToWinGame);
        _sceneRef.WinGame();
    }
}
