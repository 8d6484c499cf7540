/*
 * Builds the knit scene in three coroutines that start together and wait on each other through
 * flags. LoadResources sets _isDataLoaded, SetupScene waits for it, fills the vertical scroll from
 * the fabric tool group and copies the horizontal page configs one per frame, then sets _isSetup.
 * SetupActionZone waits for _isSetup before it plays the start sounds. Afterwards,
 * PrepareDecorationSetup and ResetSetup swap the vertical scroll's group behind an out and in
 * animation. _isScrollChanging blocks a second swap while one is running.
 */
using UnityEngine;
using System.Collections;

using com.RALVETO.Debug;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Controls the setup for the knit scene.
/// </summary>
public class KnitSetup : MonoBehaviour {

	/// <summary>
	/// Group ids are matched by string equality against the ids in scrollVToolConfig through
	/// GetToolGroup.
	/// </summary>
	public static readonly string TOOL_GROUP_ID_FABRIC = "Fabric";
	public static readonly string TOOL_GROUP_ID_DECORATION = "Decoration";


	[RedNullAttribute]
	public InfiniteScrollToolSwap verticalScroll;
	[RedNullAttribute]
	public InfiniteScrollPagingToolGroupSwap horizontalScroll;

	[RedNullAttribute]
	public GenericKnitActionZone actionZone;

	/// <summary>
	/// Holds the groups the vertical scroll can show. The mode of the chosen group is pushed onto
	/// every drag-and-tap object in the scroll.
	/// </summary>
	public SceneToolStaticGroupAndModeConfig scrollVToolConfig = new SceneToolStaticGroupAndModeConfig();
	/// <summary>
	/// Its page configs are appended to horizontalScroll.toolPageConfigList in SetupScene, so each
	/// setup run adds to whatever that list already holds.
	/// </summary>
	public SceneToolPageStaticConfig scrollHToolConfig = new SceneToolPageStaticConfig();

	public Animator leftScrollAnimator;
	/// <summary>
	/// These state names go to Animator.Play on layer 0 and to WhilePlaying, which decides how long
	/// the swap waits.
	/// </summary>
	public string animationLeftscrollDoIn;
	public string animationLeftscrollDoOut;

	/// <summary>
	/// Both indexes count from the end of the list: index 2 in a list of 5 picks element 5-2-1 = 2.
	/// An out-of-range value is overwritten with 0, which picks the last element.
	/// </summary>
	public int fabricOnInitIndex = 2;
	public int patternOnInitIndex = 3;

	private bool _isDataLoaded;
	private bool _isSetup;

	/// <summary>
	/// While this is true, requests for an animated swap are dropped, not queued. It is cleared
	/// only at the very end of the swap coroutine.
	/// </summary>
	private bool _isScrollChanging;

	/// <summary>
	/// Assigned in SetupScene. The animated swap calls it without a null check, so a swap must not
	/// start before setup has run.
	/// </summary>
	private Scene _scene;


	public bool IsSetup { get { return _isSetup; } }

	/////////////////////////////////////////////////////////////
	/// INIT
	/////////////////////////////////////////////////////////////

	protected virtual void OnDestroy(){
		// StopSounds goes through an "as" cast, so nothing happens when setup never set _scene.
		StopSounds();
	}
	
	/// <summary>
	///		Call from External!!
	/// </summary>
	public void InitializeScene() {
		
		Console.Log("[KnitSetup.InitializeScene]", COLOR.ORANGE);
		// StartCoroutine runs LoadResources up to its first yield at once, so _isDataLoaded is
		// already true when SetupScene starts and its wait loop never runs.
		StartCoroutine("LoadResources");
		StartCoroutine("SetupScene");
		StartCoroutine("SetupActionZone");
	}
	
	private IEnumerator LoadResources() {
		_isDataLoaded = true;
		yield return null;
	}

	protected virtual IEnumerator SetupScene() {

		// Wait until data is loaded
		while (!_isDataLoaded) {
			yield return new WaitForEndOfFrame();
		}

		// Get reference to current scene
		_scene = (Scene)SingletonGameObject<GameManager>.Instance.currentScene;

		// The vertical scroll always starts on the fabric group; a missing group leaves it as it
		// was.
		ReBuildScrollFromToolGroup(TOOL_GROUP_ID_FABRIC, ActionObjectDefinitions.ActionObjectType.FABRIC, verticalScroll, scrollVToolConfig);

		// The yield spreads the copying over frames: with 5 page configs, the horizontal ReBuild
		// and _isSetup come 5 frames later.
		for(int i=0; i<scrollHToolConfig.toolPageConfigList.Count; i++){
			horizontalScroll.toolPageConfigList.Add(scrollHToolConfig.toolPageConfigList[i]);
			yield return null;
		}
		horizontalScroll.ReBuild();

		// This is the flag SetupActionZone polls; it is set only after both scrolls are rebuilt.
		_isSetup = true;
	}

	protected virtual IEnumerator SetupActionZone(){
		while(!_isSetup){
			yield return new WaitForEndOfFrame();
		}

		InitializeActionZone();
	}

	/// <summary>
	/// An unknown group id returns at once and leaves the scroll untouched. Otherwise both lists
	/// are cleared and refilled in step, so sprite i always belongs to config i. The action object
	/// type and the group mode are applied after ReBuild, to the action objects the scroll holds at
	/// that point.
	/// </summary>
	public void ReBuildScrollFromToolGroup(string toolGroupId, ActionObjectDefinitions.ActionObjectType aoType, InfiniteScrollToolSwap scroll, SceneToolStaticGroupAndModeConfig toolConfig){
		ToolConfigStaticGroupAndMode toolGroupConfig = toolConfig.GetToolGroup(toolGroupId);
		if(toolGroupConfig == null){
			return;
		}
		scroll.spriteList.Clear();
		scroll.toolConfigList.Clear();
		
		for(int i=0; i<toolGroupConfig.Count; i++){
			scroll.spriteList.Add(toolGroupConfig.toolConfigList[i].sprite);
			scroll.toolConfigList.Add(toolGroupConfig.toolConfigList[i]);
		}
		scroll.ReBuild();
		scroll.SetAllActionObjectType(aoType);
		SetAllActionObjectMode(scroll, toolGroupConfig.mode);
	}

	/// <summary>
	/// A call made while a swap is running is ignored, so only the first of two quick requests
	/// takes effect.
	/// </summary>
	public void ReBuildLeftScrollFromToolGroupAnim(string toolGroupId, ActionObjectDefinitions.ActionObjectType aoType){
		if(!_isScrollChanging){
			StartCoroutine(_ReBuildLeftScrollFromToolGroupAnim(toolGroupId, aoType));
		}
	}

	/// <summary>
	/// Locks the swap, disables the scene buttons and the action zone, waits out the out animation,
	/// rebuilds the scroll, waits one frame, waits out the in animation, then re-enables everything
	/// and unlocks. If the coroutine is stopped partway, buttons stay disabled and the lock stays
	/// set.
	/// </summary>
	private IEnumerator _ReBuildLeftScrollFromToolGroupAnim(string toolGroupId, ActionObjectDefinitions.ActionObjectType aoType){
		_isScrollChanging = true;
		_scene.DeactivateButtons();
		actionZone.Deactivate();

		leftScrollAnimator.Play(animationLeftscrollDoOut, 0);
		IEnumerator _coroutine = leftScrollAnimator.WhilePlaying(animationLeftscrollDoOut);
		// Yielding the started coroutine suspends this one until WhilePlaying finishes.
		yield return StartCoroutine(_coroutine);

		ReBuildScrollFromToolGroup(toolGroupId, aoType, verticalScroll, scrollVToolConfig);
		yield return null;

		leftScrollAnimator.Play(animationLeftscrollDoIn, 0);
		_coroutine = leftScrollAnimator.WhilePlaying(animationLeftscrollDoIn);
		yield return StartCoroutine(_coroutine);
	
		_scene.ActivateButtons();
		actionZone.Activate();
		_isScrollChanging = false;
	}



	/// <summary>
	/// Called once setup finishes; overrides that still want the start sounds must call this base
	/// method.
	/// </summary>
	public virtual void InitializeActionZone(){
		PlayInitSounds();
	}


	public void PrepareDecorationSetup(){
		// The swap may be skipped if another is running, but DisableKnit below runs right away in
		// either case.
		ReBuildLeftScrollFromToolGroupAnim(TOOL_GROUP_ID_DECORATION, ActionObjectDefinitions.ActionObjectType.ACCESSORY);
		actionZone.DisableKnit();
	}

	public void ResetSetup(){
		ReBuildLeftScrollFromToolGroupAnim(TOOL_GROUP_ID_FABRIC, ActionObjectDefinitions.ActionObjectType.FABRIC);
		// As with the decoration setup, the action zone is reset immediately, even when the
		// animated swap is skipped.
		actionZone.Reset();
	}

	/// <summary>
	/// Objects that are not ActionObjectDragAndTap are left as they are; a null or empty scroll
	/// list does nothing.
	/// </summary>
	private void SetAllActionObjectMode(InfiniteScrollToolSwap scroll, ActionObjectDragAndTap.ActionObjectBehaviour mode){
		if((scroll != null) && (scroll._actionObjectList != null) && (scroll._actionObjectList.Count > 0)){
			for (int i=0; i<scroll._actionObjectList.Count; i++){
				ActionObjectDragAndTap dragAndTapAO = scroll._actionObjectList[i] as ActionObjectDragAndTap;
				if(dragAndTapAO != null){
					dragAndTapAO.mode = mode;
				}
			}
		}
	}

	private void PlayInitSounds(){
		MKBScene scene = _scene as MKBScene;
		if(scene != null){
			// The init sound plays first, then the generic one, which is the only one stopped in
			// OnDestroy.
			scene.PlayAudio("Scene_Init");
			scene.PlayAudio("Scene_Generic");
		}
	}

	private void StopSounds(){
		MKBScene scene = _scene as MKBScene;
		if(scene != null){
			scene.StopAudio("Scene_Generic");
		}
	}

	protected ActionObject GetPatternAOOnInit(){
		// Uses only the page that is visible at the time of the call.
		AOPageSetup page = horizontalScroll.GetVisibleAOPageSetup();
		ActionObject aoOnInit = null;
		if(page._actionObjectList != null && page._actionObjectList.Count > 0){
			if(patternOnInitIndex < 0 || patternOnInitIndex >= page._actionObjectList.Count){
				patternOnInitIndex = 0;
			}
			// Example: with 6 objects and patternOnInitIndex 3 this picks element 6-3-1 = 2. An
			// empty or null list returns null.
			aoOnInit = page._actionObjectList[page._actionObjectList.Count - patternOnInitIndex -1];
		}
		return aoOnInit;
	}

	protected ActionObject GetFabricAOOnInit(){
		ActionObject aoOnInit = null;
		if(verticalScroll._actionObjectList != null && verticalScroll._actionObjectList.Count > 0){
			if(fabricOnInitIndex < 0 || fabricOnInitIndex >= verticalScroll._actionObjectList.Count){
				fabricOnInitIndex = 0;
			}
			// Same count-from-end rule as for the pattern: with 4 fabrics and fabricOnInitIndex 2
			// this picks element 1.
			aoOnInit = verticalScroll._actionObjectList[verticalScroll._actionObjectList.Count - fabricOnInitIndex -1];
		}
		return aoOnInit;
	}
}
