/*
 * Prepares the customer scene and animates its tool scroll and payment machines. InitializeScene
 * starts a loading coroutine and a setup coroutine. Setup waits for the data flag, enters the
 * scene's initial state and sets IsSetup, which the scene polls. A scroll rebuild slides the
 * scroll out, refills its sprite and config lists from the tool group matching the id, and slides
 * it back in, with buttons off meanwhile. One flag, _isScrollChanging, is shared by scroll and
 * machine animations; while it is set, new animated builds are dropped rather than queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.RALVETO.Debug;

public class CustomersSetup : MonoBehaviour
{
    [RedNull]
    public CustomersScene sceneRef;

    [RedNull]
    public InfiniteScrollToolSwap toolScroll;

    // Config
    public SceneToolStaticGroupConfig toolGroupConfig = new SceneToolStaticGroupConfig();
    
    public GameObject cashMachine;
    public GameObject cardMachine;
    private Animator _cashMachineAnimator;
    private Animator _cardMachineAnimator;

    private Animator _toolScrollAnimator;
    private Animator _coverSetupAnimator;

    private bool _isDataLoaded;
    private bool _isSetup;

    private bool _isScrollChanging;
    private bool _isCoverChanging;
    
    public bool IsSetup { get { return _isSetup; } }

    /// <summary>
    /// The animated methods use these cached Animators, so Start must have run before any of them
    /// is called.
    /// </summary>
    public void Start()
    {        
        if (toolScroll != null)
        {
            _toolScrollAnimator = toolScroll.GetComponent<Animator>();
        }

        if (cashMachine != null)
        {
            _cashMachineAnimator = cashMachine.GetComponent<Animator>();
        }
        if (cardMachine != null)
        {
            _cardMachineAnimator = cardMachine.GetComponent<Animator>();
        }
    }

    public void InitializeScene()
    {
        Console.Log("[Costumers.InitializeScene]", COLOR.ORANGE);
        StartCoroutine("LoadResources");
        StartCoroutine("SetupScene");
    }

    private IEnumerator LoadResources()
    {
        // A coroutine runs up to its first yield when started, so this flag is already true when
        // SetupScene begins and its wait loop is skipped.
        _isDataLoaded = true;
        yield return null;
    }

    private IEnumerator SetupScene()
    {
        sceneRef.DeactivateButtons();

        // Wait until external datas has been Loaded.
        while (!_isDataLoaded)
        {
            yield return new WaitForEndOfFrame();
        }

        // With no initState, IsSetup still becomes true, but no state is entered.
        if (sceneRef.initState != null)
        {
            sceneRef.ChangeSceneState(sceneRef.initState);
        }

        _isSetup = true;
    }

    public void ReBuildScrollFromToolGroup(string toolGroupId)
    {
        // An unknown group id leaves the scroll as it was.
        ToolConfigStaticGroup tcsg = toolGroupConfig.GetToolGroup(toolGroupId);
        if (tcsg == null)
        {
            return;
        }

        List<ToolConfigStaticCustomer> tList = new List<ToolConfigStaticCustomer>();
        for (int i = 0; i < tcsg.toolConfigList.Count; i++)
        {
            // The explicit cast throws if an entry is not a ToolConfigStaticCustomer, and since
            // this happens before the clears below, a failure leaves the scroll untouched.
            tList.Add((ToolConfigStaticCustomer)tcsg.toolConfigList[i]);
        }

        // Both lists are refilled in the same order, so sprite i matches config i.
        this.toolScroll.spriteList.Clear();
        this.toolScroll.toolConfigList.Clear();
        foreach (var tc in tList)
        {
            this.toolScroll.spriteList.Add(tc.sprite);
            this.toolScroll.toolConfigList.Add(tc);
        }

        this.toolScroll.ReBuild();
    }

    public void ReBuildScrollFromToolGroupAnim(string toolGroupId)
    {
        // A call made while a change is running is dropped. For example, a state entered during a
        // machine animation keeps the old scroll.
        if (!_isScrollChanging)
        {
            StartCoroutine("_ReBuildScrollFromToolGroupAnim", toolGroupId);

        }
    }

    public void BuildScrollFromToolGroupAnim(string toolGroupId)
    {
        if (!_isScrollChanging)
        {
            StartCoroutine("_BuildScrollFromToolGroupAnim", toolGroupId);
        }
    }

    public void ReBuildScrollFromToolGroupAnim(string toolGroupId, ActionObjectDefinitions.ActionObjectType aoType)
    {
        if (!_isScrollChanging)
        {
            StartCoroutine("_ReBuildScrollFromToolGroupAnim", toolGroupId);
        }

        // The type is applied at once, even when the rebuild was dropped or is still animating.
        toolScroll.SetAllActionObjectType(aoType);
    }
    
    private IEnumerator _ReBuildScrollFromToolGroupAnim(string toolGroupId)
    {
        // Buttons stay off from the start of Do_Out until Do_In ends.
        _isScrollChanging = true;
        sceneRef.DeactivateButtons();

        _toolScrollAnimator.Play("Do_Out", 0);
        IEnumerator _coroutine = AnimatorExtensions.WhilePlaying(_toolScrollAnimator, "Do_Out", 0);
        yield return this.StartCoroutine(_coroutine);

        this.ReBuildScrollFromToolGroup(toolGroupId);

        // One frame passes between the refill and Do_In.
        yield return null;

        _toolScrollAnimator.Play("Do_In", 0);
        _coroutine = AnimatorExtensions.WhilePlaying(_toolScrollAnimator, "Do_In", 0);
        yield return this.StartCoroutine(_coroutine);

        sceneRef.ActivateButtons();
        _isScrollChanging = false;
    }

    /// <summary>
    /// Unlike the rebuild, this plays no Do_Out and leaves the buttons as they are.
    /// </summary>
    private IEnumerator _BuildScrollFromToolGroupAnim(string toolGroupId)
    {
        _isScrollChanging = true;

        this.ReBuildScrollFromToolGroup(toolGroupId);

        yield return null;

        _toolScrollAnimator.Play("Do_In", 0);
        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(_toolScrollAnimator, "Do_In", 0));

        _isScrollChanging = false;
    }

    public void HideScrollFromToolGroupAnim(string toolGroupId)
    {
        // This sets the flag without checking it first, so a hide starts even while another change
        // runs.
        _isScrollChanging = true;
        sceneRef.DeactivateButtons();

        _toolScrollAnimator.Play("Do_Out", 0);
        // HideAnimation plays Do_Out again and waits on that play before it turns the buttons back
        // on and clears the flag.
        StartCoroutine("HideAnimation", _toolScrollAnimator);
    }
    
    public void AppearsCashMachine()
    {
        // Showing or hiding a machine also sets _isScrollChanging until its animation ends.
        _isScrollChanging = true;
        StartCoroutine(_cashMachineAnimator.Play("Do_In", () => _isScrollChanging = false));
    }
    
    public void DisappearsCashMachine()
    {
        _isScrollChanging = true;
        StartCoroutine(_cashMachineAnimator.Play("Do_Out", () => _isScrollChanging = false));
    }
    
    public void AppearsCardMachine()
    {
        _isScrollChanging = true;
        StartCoroutine(_cardMachineAnimator.Play("Do_In", () => _isScrollChanging = false));
    }
    
    public void DisappearsCardMachine()
    {
        _isScrollChanging = true;
        StartCoroutine(_cardMachineAnimator.Play("Do_Out", () => _isScrollChanging = false));
    }

    public IEnumerator HideAnimation(Animator animator)
    {
        animator.Play("Do_Out", 0);
        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(animator, "Do_Out", 0));

        sceneRef.ActivateButtons();
        _isScrollChanging = false;
    }
}
