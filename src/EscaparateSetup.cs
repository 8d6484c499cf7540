using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.RALVETO.Debug;

/// <summary>
/// Builds the shop-window scene: picks a random room, fills the tool trays from the static tool
/// groups and animates trays and cover between stages.
/// </summary>
public class EscaparateSetup : MonoBehaviour
{
    [RedNull]
    // The escaparate scene currently running
    public EscaparateScene sceneRef;
    [RedNull]
    // The main scroll to display
    public AOPageSetupEscaparate toolScroll;
    public AOPageSetupEscaparate toolScroll1;
    [RedNull]
    // The back cover
	public CoverSetup coverSetup;
    // A list of all possible rooms to display
    public List<GameObject> Rooms;
    // The instance of selected room
    private GameObject _instantiateRoom;
    [RedNull]
    // The parent for the room
    public Transform roomParent;

    private Animator _toolScrollAnimator;
    private Animator _toolScroll1Animator;
    private Animator _coverSetupAnimator;

    // Defines if the scene is read
    private bool _isDataLoaded;
    // Defines if the scene is fully setted up
    private bool _isSetup;
    // Defines if the scroll is in animation (changing)
    private bool _isScrollChanging;
    // Defines if the cover is in animation (changing)
    private bool _isCoverChanging;

    /// <summary>
    /// Informacion de estaticas de escenario fijadas por diseño evaluando las herramientas. 
    /// 
    /// Ej: Cambiar de scroll
    /// </summary>
    public SceneToolStaticGroupConfig toolGroupConfig = new SceneToolStaticGroupConfig();

    public bool IsSetup
    {
        get
        {
            return _isSetup;
        }
    }

    #region MonoBehaviourFunctions

    public void Start()
    {
        if (toolScroll != null)
        {
            _toolScrollAnimator = toolScroll.GetComponent<Animator>();
        }

        if (toolScroll1 != null)
        {
            _toolScroll1Animator = toolScroll1.GetComponent<Animator>();
        }

        if (coverSetup != null)
        {
            _coverSetupAnimator = coverSetup.GetComponent<Animator>();
        }
    }

    #endregion

    #region SceneInitialization

    public void InitializeScene()
    {
        Console.Log("[EscaparateSetup.InitializeScene]", COLOR.ORANGE);
        // Both coroutines start on the same frame; SetupScene polls _isDataLoaded so it only
        // proceeds after LoadResources has run.
        StartCoroutine("LoadResources");
        StartCoroutine("SetupScene");
    }

    private IEnumerator LoadResources()
    {
        _isDataLoaded = true;
        yield return null;
    }

    private IEnumerator SetupScene()
    {
        // WaitForEndOfFrame yields at least once per pass, so this loop never blocks the frame
        // while waiting.
        while(!_isDataLoaded)
        {
            yield return new WaitForEndOfFrame();
        }

        // The first tray always opens on the "Camisetas" group; if that id is missing from
        // toolGroupConfig the tray is left as it was.
        ReBuildScrollFromToolGroup("Camisetas");

        yield return new WaitForEndOfFrame();

        // Instantiate Random House
        InstantiateRandomRoom();
        // A null initState leaves the scene with no running state, but IsSetup still turns true
        // below.
        if (sceneRef.initState != null)
        {
            sceneRef.ChangeSceneState(sceneRef.initState);
        }

        // EscaparateScene.WaitForInitializeScene polls this flag, so it must be set last, after
        // the room and first state exist.
        _isSetup = true;
    }

    #endregion


    #region AO ScrollFunctions

    /// <summary>
    /// Fills the main tray from a tool group; an unknown id returns without touching the tray.
    /// </summary>
    public void ReBuildScrollFromToolGroup(string toolGroupId)
    {
        // Get the group
        ToolConfigStaticGroup toolGroup = toolGroupConfig.GetToolGroup(toolGroupId);
        if (toolGroup == null)
        {
            return;
        }

        List<ToolConfigStaticEscaparate> normalList = new List<ToolConfigStaticEscaparate>();
        for (int i = 0; i < toolGroup.toolConfigList.Count; i++)
        {
            // Every entry in the group must be a ToolConfigStaticEscaparate, otherwise this cast
            // throws.
            normalList.Add((ToolConfigStaticEscaparate)toolGroup.toolConfigList[i]);
        }
        // Reset scroll
        toolScroll.ReBuild(normalList);
    }

    /// <summary>
    /// Same as ReBuildScrollFromToolGroup but fills the second tray, toolScroll1.
    /// </summary>
    public void ReBuildScrollFromToolGroup1(string toolGroupId)
    {
        // Get the group
        ToolConfigStaticGroup toolGroup = toolGroupConfig.GetToolGroup(toolGroupId);
        if (toolGroup == null)
        {
            return;
        }

        List<ToolConfigStaticEscaparate> normalList = new List<ToolConfigStaticEscaparate>();
        for (int i = 0; i < toolGroup.toolConfigList.Count; i++)
        {
            normalList.Add((ToolConfigStaticEscaparate)toolGroup.toolConfigList[i]);
        }
        // Reset scroll
        toolScroll1.ReBuild(normalList);
    }

    /// <summary>
    /// Rebuilds the scroll from tool group, if scroll is animating, function calling is ignored
    /// </summary>
    /// <param name="toolGroupId">Tool group identifier.</param>
    public void ReBuildScrollFromToolGroupAnim(string toolGroupId)
    {
        // Only execute rebuild scroll if It's not animating
        if (!_isScrollChanging)
        {
            StartCoroutine("_ReBuildScrollFromToolGroupAnim", toolGroupId);
        }
    }

    /// <summary>
    /// Picks the coroutine by which tray is passed; any tray other than toolScroll is treated as
    /// toolScroll1. Calls made while a tray animation runs are dropped, not queued.
    /// </summary>
    public void ReBuildScrollFromToolGroupAnim1(string toolGroupId, AOPageSetupEscaparate scroll)
    {
        // Only execute rebuild scroll if It's not animating
        if (!_isScrollChanging)
        {
            if (scroll == toolScroll)
            {
                StartCoroutine("_ReBuildScrollFromToolGroupAnim1", toolGroupId);
            }
            else
            {
                StartCoroutine("_ReBuildScrollFromToolGroupAnim2", toolGroupId);
            }
        }
    }

    public void ReBuildScrollFromToolGroupAnim(string toolGroupId, ActionObjectDefinitions.ActionObjectType aoType)
    {
        // Only execute rebuild scroll if It's not animating
        if (!_isScrollChanging)
        {
            StartCoroutine("_ReBuildScrollFromToolGroupAnim", toolGroupId);
        }
    }

    private IEnumerator _ReBuildScrollFromToolGroupAnim(string toolGroupId)
    {
        _isScrollChanging = true;

        // The old tools stay visible until the out animation ends, so the contents are only
        // swapped while the tray is hidden.
        _toolScrollAnimator.Play("Scroll_DoOut", 0);
        IEnumerator _coroutine = _toolScrollAnimator.WhilePlaying("Scroll_DoOut", 0);
        yield return StartCoroutine(_coroutine);

        ReBuildScrollFromToolGroup(toolGroupId);
        // One frame lets the rebuilt items and their OnScrollUpdate receivers settle before the in
        // animation starts.
        yield return null;

        _toolScrollAnimator.Play("Scroll_DoIn", 0);
        _coroutine = _toolScrollAnimator.WhilePlaying("Scroll_DoIn", 0);
        yield return StartCoroutine(_coroutine);

        // Cleared only when the in animation finishes; until then every rebuild request is
        // ignored.
        _isScrollChanging = false;
    }

    /// <summary>
    /// Plays out on the main tray, then rebuilds and plays in on the second tray, so the stage
    /// switches from one tray to the other.
    /// </summary>
    private IEnumerator _ReBuildScrollFromToolGroupAnim1(string toolGroupId)
    {
        _isScrollChanging = true;

        _toolScrollAnimator.Play("Scroll_DoOut", 0);
        IEnumerator _coroutine = _toolScrollAnimator.WhilePlaying("Scroll_DoOut", 0);
        yield return StartCoroutine(_coroutine);

        ReBuildScrollFromToolGroup1(toolGroupId);
        yield return null;

        _toolScroll1Animator.Play("Scroll_DoIn", 0);
        _coroutine = _toolScroll1Animator.WhilePlaying("Scroll_DoIn", 0);
        yield return StartCoroutine(_coroutine);

        _isScrollChanging = false;
    }

    private IEnumerator _ReBuildScrollFromToolGroupAnim2(string toolGroupId)
    {
        _isScrollChanging = true;

        _toolScroll1Animator.Play("Scroll_DoOut", 0);
        IEnumerator _coroutine = _toolScroll1Animator.WhilePlaying("Scroll_DoOut", 0);
        yield return StartCoroutine(_coroutine);

        ReBuildScrollFromToolGroup1(toolGroupId);
        yield return null;

        _toolScroll1Animator.Play("Scroll_DoIn", 0);
        _coroutine = _toolScroll1Animator.WhilePlaying("Scroll_DoIn", 0);
        yield return StartCoroutine(_coroutine);

        _isScrollChanging = false;
    }

    /// <summary>
    /// Sets _isScrollChanging until the out animation ends, so animated rebuild requests made
    /// meanwhile are ignored.
    /// </summary>
    public void HideScrollFromToolGroupAnim(string toolGroupId)
    {
        _isScrollChanging = true;
        StartCoroutine(_toolScrollAnimator.Play("Scroll_DoOut", () => _isScrollChanging = false));
    }


    #endregion

    #region AO RoomFunctions
    private void InstantiateRandomRoom()
    {
        // Random.Range with int arguments excludes the upper bound, so any index in Rooms can be
        // picked; an empty Rooms list throws here.
        _instantiateRoom = Instantiate(Rooms[Random.Range(0, Rooms.Count)]);
        // worldPositionStays false keeps the prefab's local layout under roomParent.
        _instantiateRoom.transform.SetParent(roomParent, false);
    }

    #endregion

    public void CoverDoIn()
    {
        _coverSetupAnimator.Play("Cover_DoIn");
    }

    public void CoverDoOut()
    {
        _coverSetupAnimator.Play("Cover_DoOut");
    }

    #region MonoBehaviour

    private void OnDestroy()
    {
    }

    #endregion
}
