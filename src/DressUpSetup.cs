/*
 * Builds the dress-up scene's three scroll lists from wardrobe configs and swaps the garment list
 * with an out/in animation. Start hands the default girl and default wardrobe config to the main
 * action zone. InitializeScene then starts LoadResources and SetupScene. SetupScene waits for the
 * loaded flag, fills the wardrobe scroll, fills the garment scroll for the chosen wardrobe,
 * rebuilds the girls scroll and only then sets IsSetup. ReBuildGarmentScrollAnim later replaces
 * the garment list while scene buttons are disabled, and OnDestroy unloads each non-null wardrobe
 * config and its garments through Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using com.RALVETO.Debug;
using UAA;

/// <summary>
/// Dress Up Scene Setup
/// </summary>
public class DressUpSetup : MonoBehaviour {

	#region CONSTANTS
	private const string GARMENT_DO_IN = "DoIn";
	private const string GARMENT_DO_OUT = "DoOut";
	#endregion

	#region CONFIG
	[RedNull]
	public GirlConfigStatic defaultGirl;
	[RedNull]
	public WardrobeConfigStatic defaultGarmentConfig;
	[Tooltip("Elemento de WardrobeConfigList por defecto")]
	public int defaultWardrobeIndex;
	#endregion

	#region REFERENCES
	[RedNull]
	public DressUpMainActionZone dressUpController;
	[RedNull]
	public InfiniteScrollToolSwap girlsScroll;
	[RedNull]
	public InfiniteScrollToolSwapSelection wardrobesScroll;
	[RedNull]
	public InfiniteScrollToolSwap garmentsScroll;
	/// <summary>
	/// Taken from the garments scroll in Start; the animated rebuild drives its DoOut and DoIn
	/// states.
	/// </summary>
	private Animator _garmentsScrollAnimator;
	#endregion

	#region DATA
	public List<WardrobeConfigStatic> wardrobeConfigList;
	#endregion

	#region INTERNAL
	/// <summary>
	/// Set by LoadResources; SetupScene polls it before touching any list.
	/// </summary>
	private bool _isDataLoaded;
	private bool _isSetup;
	/// <summary>
	/// Stays true for the whole out, rebuild and in sequence, so overlapping requests are ignored
	/// rather than queued.
	/// </summary>
	private bool _isGarmentsScrollMoving;
	#endregion

	#region PROPERTIES
	public bool IsSetup {
		get {
			return _isSetup;
		}
	}
	#endregion

	#region MONOBEHAVIOUR
	public void Start() {
		if(garmentsScroll != null) {
			_garmentsScrollAnimator = garmentsScroll.GetComponent<Animator>();
		}
		if(dressUpController != null) {
			if(defaultGirl != null) {
				dressUpController.SetupGirl(defaultGirl);
			}
			if(defaultGarmentConfig != null) {
				dressUpController.defaultGarmentConfig = defaultGarmentConfig;
				dressUpController.SetupDefaultWardrobe();
			}
		}
	}

	/// <summary>
	/// Each garment of a non-null wardrobe is unloaded before the wardrobe itself.
	/// </summary>
	private void OnDestroy() {
		for(int a = 0; a < wardrobeConfigList.Count; a++) {
			if(wardrobeConfigList[a] != null) {
				for(int b = 0; b < wardrobeConfigList[a].garmentList.Count; b++) {
					Resources.UnloadAsset(wardrobeConfigList[a].garmentList[b]);
				}
				Resources.UnloadAsset(wardrobeConfigList[a]);
			}
		}
	}
	#endregion

	#region SETUP
	public void InitializeScene() {
		Console.Log("[DressUpSetup.InitializeScene]", COLOR.ORANGE);
		// LoadResources is started first and runs up to its first yield at once, so the flag is
		// already true when SetupScene begins and its wait loop exits without waiting a frame.
		StartCoroutine("LoadResources");
		StartCoroutine("SetupScene");
	}

	private IEnumerator LoadResources() {
		_isDataLoaded = true;
		yield return null;
	}

	private IEnumerator SetupScene() {
		while(!_isDataLoaded) {
			yield return new WaitForEndOfFrame();
		}
		//WARDROBES
		wardrobesScroll.spriteList.Clear();
		wardrobesScroll.toolConfigList.Clear();
		for(int i = 0; i < wardrobeConfigList.Count; i++) {
			wardrobesScroll.spriteList.Add(wardrobeConfigList[i].sprite);
			wardrobesScroll.toolConfigList.Add(wardrobeConfigList[i]);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		wardrobesScroll.ReBuild();
		yield return new WaitForEndOfFrame();
		//GARMENTS
		int _index = 0;
		// Out-of-range indices fall back to 0: with 3 wardrobes an index of 2 is used, while 3 or
		// -1 select wardrobe 0. The list is indexed unconditionally below, so it must hold at
		// least one wardrobe.
		if(defaultWardrobeIndex > 0 && defaultWardrobeIndex < wardrobeConfigList.Count) {
			_index = defaultWardrobeIndex;
		}
		ReBuildGarmentScroll(wardrobeConfigList[_index]);
		wardrobesScroll.SetSelected(_index);
		yield return new WaitForEndOfFrame();
		//GIRLS
		FakeReBuildFacesScroll();
		// IsSetup turns true only after all three scrolls are rebuilt, just before the intro voice
		// is requested.
		_isSetup = true;
		//SOUNDS
		MKBScene scene = GetScene();
		if(scene != null) {
			scene.PlayAudio("Voice_Dressup_Init");
		}
	}

	private void ReBuildGarmentScroll(WardrobeConfigStatic wardrobeConfig) {
		garmentsScroll.spriteList.Clear();
		garmentsScroll.toolConfigList.Clear();
		for(int a = 0; a < wardrobeConfig.garmentList.Count; a++) {
			garmentsScroll.spriteList.Add(wardrobeConfig.garmentList[a].sprite);
			garmentsScroll.toolConfigList.Add(wardrobeConfig.garmentList[a]);
		}
		garmentsScroll.ReBuild();
	}

	private void FakeReBuildFacesScroll() {
		girlsScroll.ReBuild();
	}
	#endregion

	#region ACTIONS
	public void ReBuildGarmentScrollAnim(WardrobeConfigStatic wardrobeConfig) {
		// A call made while the previous swap is still animating is dropped.
		if(!_isGarmentsScrollMoving) {
			StartCoroutine("_RebuildGarmentScrollAnim", wardrobeConfig);
		}
	}

	/// <summary>
	/// Buttons are disabled before the DoOut animation and re-enabled after DoIn finishes, so they
	/// stay off while the list is hidden and rebuilt.
	/// </summary>
	private IEnumerator _RebuildGarmentScrollAnim(WardrobeConfigStatic wardrobeConfig) {
		MKBScene scene = GetScene();
		_isGarmentsScrollMoving = true;
		if(scene != null) {
			scene.DeactivateButtons();
		}
		_garmentsScrollAnimator.Play(GARMENT_DO_OUT, 0);
		// Waits on the DoOut state of layer 0, through the coroutine WhilePlaying returns, before
		// rebuilding the list.
		IEnumerator _coroutine = _garmentsScrollAnimator.WhilePlaying(GARMENT_DO_OUT, 0, 1f);
		yield return StartCoroutine(_coroutine);
		ReBuildGarmentScroll(wardrobeConfig);
		_garmentsScrollAnimator.Play(GARMENT_DO_IN, 0);
		_coroutine = _garmentsScrollAnimator.WhilePlaying(GARMENT_DO_IN, 0, 1f);
		yield return StartCoroutine(_coroutine);
		if(scene != null) {
			scene.ActivateButtons();
		}
		_isGarmentsScrollMoving = false;
	}

	/// <summary>
	/// Returns null when no GameManager singleton exists or its current scene is not an MKBScene;
	/// each caller here checks for null.
	/// </summary>
	protected virtual MKBScene GetScene() {
		if(SingletonGameObject<GameManager>.exists) {
			return SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
		}
		return null;
	}
	#endregion
}
