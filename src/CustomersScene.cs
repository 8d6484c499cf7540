/*
 * Drives the customer scene. Init starts the setup and holds the level's after-init sequence until
 * setup is done. The scene keeps a list of target transforms for each state id. Each action-zone
 * callback removes the touched transform from the current state's list and lets the state update.
 * When the state reports finished, the callback hides the human zones and moves to that state's
 * nextStateCustomers. State changes are reported to analytics, and WinGame shows the win prefab
 * and then loads the home menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using com.RALVETO.Debug;

public class CustomersScene : MKBScene
{
    [RedNull]
    public CustomersSetup dynamicSetup;

    [RedNull]
    public GameObject winPrefab;

    public List<GameObject> HumanZones = new List<GameObject>();

    /// <summary>
    /// Remaining targets for each state id; a state counts itself done when its list is empty.
    /// </summary>
    private Dictionary<string, List<Transform>> _progress = new Dictionary<string, List<Transform>>();


    override public void Init()
    {
        base.Init();

        if (dynamicSetup != null)
        {
            dynamicSetup.InitializeScene();
            // The wait polls at each end of frame until dynamicSetup.IsSetup is true, then removes
            // itself from AfterInitLevelCoroutine.
            GameManager.Instance.AfterInitLevelCoroutine.AddFirst(WaitForInitializeScene);
        }

        AnalyticsManager.GetInstance().TrackPlayInScene();
    }

    private IEnumerator WaitForInitializeScene()
    {
        while (!dynamicSetup.IsSetup)
        {
            yield return new WaitForEndOfFrame();
        }

        GameManager.Instance.AfterInitLevelCoroutine.RemoveFunc(WaitForInitializeScene);
    }

    override protected void Start()
    {
        base.Start();
    }

    public void AddProgressState(string stateId, List<Transform> tList)
    {
        // Dictionary.Add throws if stateId is already present, so an id must go through ClearState
        // before it is added again. The list is filled with a new copy, so later removals leave
        // the caller's list untouched.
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

    public void ClearState(string stateId)
    {
        List<Transform> tmpT;
        // An id that is not present is ignored.
        _progress.TryGetValue(stateId, out tmpT);
        if (tmpT != null)
        {
            _progress.Remove(stateId);
        }
    }

    public int GetProgressCount(string stateId)
    {
        // Throws KeyNotFoundException if no list was ever added for stateId, or if it was cleared.
        return _progress[stateId].Count;
    }

    public override void ChangeSceneState(SceneStateBase _s)
    {

        // The end of the outgoing state is tracked before base.ChangeSceneState replaces
        // currentState, and the start of the incoming state after it.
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
        List<Transform> tmpT;
        // If the transform is not in the list, or the state has no list, progress stays unchanged,
        // but UpdateState still runs.
        _progress.TryGetValue(currentState.stateId, out tmpT);
        if (tmpT != null)
        {
            _progress[currentState.stateId].Remove(t);
        }

        currentState.UpdateState();
        if (currentState.IsFinishedState())
        {
            DisactiveHumanZones();
            // The human zones are hidden before the scene moves on to the next state.
            ChangeSceneState((currentState as CustomersBaseState).nextStateCustomers);
        }
    }

    /// <summary>
    /// Takes the same steps as OnActionZoneDoAction.
    /// </summary>
    public void OnActionZoneDoActionAdhesiveTap(Transform t)
    {
        List<Transform> tmpT;
        _progress.TryGetValue(currentState.stateId, out tmpT);
        if (tmpT != null)
        {
            _progress[currentState.stateId].Remove(t);
        }

        currentState.UpdateState();
        if (currentState.IsFinishedState())
        {
            DisactiveHumanZones();
            ChangeSceneState((currentState as CustomersBaseState).nextStateCustomers);   
        }
    }

    public void ActiveHumanZones()
    {
        foreach (var humanZone in HumanZones)
        {
            humanZone.SetActive(true);
            ActionZone tmpActionZone = humanZone.GetComponent<ActionZone>();
            if (tmpActionZone != null)
            {
                tmpActionZone.ActivateHelp();
            }
        }
    }

    public void DisactiveHumanZones()
    {
        foreach (var humanZone in HumanZones)
        {
            humanZone.SetActive(false);
            ActionZone tmpActionZone = humanZone.GetComponent<ActionZone>();
            if (tmpActionZone != null)
            {
                tmpActionZone.DeactivateHelp();
            }
        }
    }
    
    override public void GoHome()
    {
        // Leaving reports stateCount as abandoned and sets the layered customers audio group to
        // volume 0.
        AnalyticsManager.GetInstance().TrackFinishPlayInScene(AnalyticsEndSceneResultType.ABANDON, stateCount);    
        AudioManager.Instance.SetGroupVolume( AudioGroupConst.AUDIOGROUP_CUSTOMERS_LAYERED, 0, 1.0f);
        base.GoHome();
    }

    public void WinGame()
    {
        AnalyticsManager.GetInstance().TrackFinishPlayInScene(AnalyticsEndSceneResultType.COMPLETE, stateCount);
        SetupAudioGoHome();
        AudioManager.Instance.SetGroupVolume(AudioGroupConst.AUDIOGROUP_CUSTOMERS_LAYERED, 0, 1.0f);
        // The cast happens before the subtraction, so an endSceneTime of 3.7 gives (int)3.7 - 1 =
        // 2.
        AdsManager.Instance.OnSceneEvent(this.sceneName, (int)endSceneTime - 1, true);
        StartCoroutine(_WinGame());
    }

    private IEnumerator _WinGame()
    {
        GUIControl.Instance.DeactivateButtons();
        DeactivateButtons();

        if (sceneHelpManager != null)
        {
            sceneHelpManager.Deactivate();
        }

        GameObject newGameObject = Instantiate(winPrefab);
        // With worldPositionStays false, the prefab keeps its local layout values under the
        // placeholder.
        newGameObject.transform.SetParent(canvasEndScenePlaceholder, false);

        // The home menu loads only after endSceneTime seconds, while the buttons stay off.
        yield return new WaitForSeconds(endSceneTime);
        GameManager.Instance.LoadLevel(ScenesDefinitions.MENU_HOME);
    }
}
