/*
 * Scene controller that tracks progress for each step and moves between steps. Progress is a
 * dictionary from an id to a list of slot transforms. Setup plugs fill it in on scene init, and
 * action zones remove their parent transform when they complete, using the current state's id as
 * the key. After each removal the current state is updated, and the scene advances to the next
 * state if the current one has finished. The class also reports objectives and the scene result to
 * analytics, and on a win it shows the win prefab and returns to the home menu after endSceneTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


using com.CYNORIX.GameManagerFramework.Base;

public class EscaparateScene : MKBScene
{
    [RedNull]
    public EscaparateSetup dynamicSetup;
    [RedNull]
    public GameObject winPrefab;

    public GameObject cover;

    /// <summary>
    /// Keyed by progress id; the state ids that use OnActionZoneDoAction must match these keys.
    /// </summary>
    private Dictionary<string, List<Transform>> _progress = new Dictionary<string, List<Transform>>();

    #region MonoBehaviour

    public override void Init()
    {
        base.Init();

        if (dynamicSetup != null)
        {

            dynamicSetup.InitializeScene();
            // Queues a wait that polls every frame until the setup reports IsSetup and then
            // removes itself from the queue.
            SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.AddFirst(WaitForInitializeScene);

        }

        AnalyticsManager.GetInstance().TrackPlayInScene();
    }

    private IEnumerator WaitForInitializeScene()
    {
        while (!dynamicSetup.IsSetup)
        {
            yield return new WaitForEndOfFrame();
        }

        SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.RemoveFunc(WaitForInitializeScene);
    }

    protected override void Start()
    {
        base.Start();
       
    }

    #endregion

    #region Functionality

    //region Progress

    public void AddProgressState(string stateId, List<Transform> tList)
    {
        // Dictionary.Add throws on a duplicate id, so each id must be added once and extended with
        // AppendProgressState.
        _progress.Add(stateId, new List<Transform>());

        AppendProgressState(stateId, tList);
    }

    public void AppendProgressState(string stateId, List<Transform> tList)
    {
        for (int i = 0; i < tList.Count; i++)
        {
            _progress[stateId].Add(tList[i]);
        }
    }

    public int GetProgressCount(string stateId)
    {
        // Throws if the id was never added.
        return _progress[stateId].Count;
    }

    /// <summary>
    /// Reports the end of the previous objective before switching states and the start of the new
    /// objective afterwards.
    /// </summary>
    public override void ChangeSceneState(SceneStateBase _s)
    {
        // OBJETIVOS
        if (currentState != null)
        {
            AnalyticsManager.GetInstance().TrackEndObjective(currentState.stateId);
        }

        base.ChangeSceneState(_s);

        if (currentState != null)
        {
            AnalyticsManager.GetInstance().TrackStartObjective(currentState.stateId);
        }
    }

    public void OnActionZoneDoAction(Transform t)
    {
        // Removing a transform that is not in the list changes nothing, but the state is still
        // updated below.
        _progress[currentState.stateId].Remove(t);

        currentState.UpdateState();

        // Moves straight to nextState in the same call, so the finishing drop also triggers the
        // next state's InitState.
        if (currentState.IsFinishedState())
        {
            ChangeSceneState(currentState.nextState);
        }
    }

    public override void GoHome()
    {
        AnalyticsManager.GetInstance().TrackFinishPlayInScene(AnalyticsEndSceneResultType.ABANDON, this.stateCount);

        AudioManager.Instance.SetGroupVolume(AudioGroupConst.AUDIOGROUP_ESCAPARATE_LAYERED, 0.0f, 1.0f);
        base.GoHome();
    }


    public void WinGame()
    {
		AnalyticsManager.GetInstance().TrackFinishPlayInScene(AnalyticsEndSceneResultType.COMPLETE, this.stateCount);

        SetupAudioGoHome();
        AudioManager.Instance.SetGroupVolume(AudioGroupConst.AUDIOGROUP_ESCAPARATE_LAYERED, 0.0f, 1.0f);
        // Passes the scene time rounded down, minus one second, to the ads manager.
        SingletonGameObject<AdsManager>.Instance.OnSceneEvent(sceneName, (int)endSceneTime - 1, true);
        StartCoroutine(_WinGame());
    }

    private IEnumerator _WinGame()
    {
        DeactivateButtons();

        if (sceneHelpManager != null)
        {
            sceneHelpManager.Deactivate();
        }

        GameObject newGameObject = Instantiate(winPrefab);
        // worldPositionStays is false, so the prefab keeps its local layout under the placeholder.
        newGameObject.transform.SetParent(canvasEndScenePlaceholder, false);
        yield return new WaitForSeconds(endSceneTime);

        SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.MENU_HOME);
    }

    #endregion

    #region MonoBehaviour

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion
}
