/*
 * Main dress-up zone that reacts to taps. A girl tap swaps in the matching puppet and applies the
 * girl config behind a curtain animation. A wardrobe tap selects the wardrobe in its scroll and
 * rebuilds the garment scroll, and a camera tap opens the photo confirmation popup. Puppets are
 * looked up in puppetsConfig by type; a switch copies the zones from the old PuppetSetup to the
 * new one and swaps which puppet is active. _isGirlBeingSetup marks that a curtain coroutine is
 * running, and while it is set, girl taps are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class DressUpMainActionZone : ActionZone
{	

	/// <summary>
	/// Animator state names, always played as an in/out pair around a setup step.
	/// </summary>
	private const string CURTAIN_DO_IN 	= "DoIn";
	private const string CURTAIN_DO_OUT = "DoOut";
	
	private const string AUDIO_SETUPGARMENT = "OnDragGarment";

    /// <summary>
    /// Searched in order; the first entry with the requested type and a non-null puppet is used.
    /// </summary>
    public PuppetTypeConfig[] 	puppetsConfig;

	[RedNull]
	public PuppetSetup			puppetSetup;

	[RedNull]
	public DressUpSetup			dynamicSetup;

	[RedNull]
	public GameObject			curtain;
	/// <summary>
	/// Taken from curtain in Start; while it is null, the curtain steps in both coroutines are
	/// skipped and the setup still runs.
	/// </summary>
	private Animator			_curtainAnimator;

	[RedNull]
	public WardrobeConfigStatic defaultGarmentConfig;

	/// <summary>
	/// Set by both curtain coroutines; only SetupGirlAnim checks it, so girl taps are dropped while
	/// either coroutine is running.
	/// </summary>
	private bool _isGirlBeingSetup	= false;

	/// <summary>
	/// Null until the first SetupPuppet, so the first switch has no previous puppet to hide.
	/// </summary>
	private GameObject currentPuppet;

	private MKBScene 			_scene;

	public float				takePhotoDelayTime		= 1f;

	protected override void Start ()
	{
		base.Start ();
		if(curtain != null)
		{
			_curtainAnimator = curtain.GetComponent<Animator>();
		}
		
		// A missing curtain only logs a warning; the zone keeps working without the curtain
		// animation.
		if(curtain == null || _curtainAnimator == null)
		{
			Debug.LogWarning("[DessUpMainActionZone] curtain == NULL || _curtainAnimator == NULL", gameObject);
		}

		GetScene();
	}

	protected virtual void GetScene()
	{
		if(_scene == null)
		{
			_scene = (MKBScene)SingletonGameObject<GameManager>.Instance.currentScene;
		}
	}

	
	protected override void DoTapAction(ActionObject tapObject)
	{
		base.DoTapAction(tapObject);

		if(tapObject == null)
		{
			Debug.LogWarning("[DressUpMainActionZone] tapObject == NULL");
			return;
		}

		if(tapObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.GIRL)
		{
			GirlConfigStatic girlConfig = (GirlConfigStatic) tapObject.data;
			SetupGirlAnim(girlConfig);
		} 
		else if(tapObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.WARDROBE)
		{
			WardrobeConfigStatic wardrobeConfig = (WardrobeConfigStatic) tapObject.data;
			// The wardrobe is marked selected in the scroll before its garments are rebuilt.
			dynamicSetup.wardrobesScroll.SetSelected(tapObject.gameObject);
			SetupWardrobe(wardrobeConfig);	
		}
		else if(tapObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.CAMERA_PHOTO)
		{
			PhotoSessionManagement();
		}
	}

	private GameObject GetPuppetGameObject(PuppetType puppetType)
	{
		GameObject puppetGameObject = null;
		int i = 0;
		// i is not advanced on a match, so the loop stops at the first hit; with no match it
		// returns null. For example, with [A with no puppet, A with puppet], index 0 is skipped
		// and index 1 is returned.
		while (i < puppetsConfig.Length && puppetGameObject == null)
		{
			if(puppetsConfig[i].puppetType == puppetType && puppetsConfig[i].puppet != null)
			{
				puppetGameObject = puppetsConfig[i].puppet;
			}
			else
			{
				i++;	
			}
		}
		return puppetGameObject;
	}

	private void SetupPuppet(PuppetType puppetType)
	{
		GameObject newPuppetGameObject = GetPuppetGameObject(puppetType);

		if(newPuppetGameObject == null)
		{
			Debug.LogWarning(string.Format("[DressUpMainActionZone] puppetType {0} not configured!!",puppetType.ToString()),gameObject);
			return;
		}
		// Asking for the puppet that is already active changes nothing.
		if(currentPuppet!=newPuppetGameObject)
		{
			PuppetSetup newPuppetSetup = newPuppetGameObject.GetComponent<PuppetSetup>();
			if(puppetSetup != null)
			{
				// Zones are copied from the outgoing setup before it is disabled; on the first
				// switch that is the setup assigned in the inspector.
				newPuppetSetup.CopyPuppetZones(puppetSetup);
				puppetSetup.enabled = false;
			}

			if(currentPuppet != null)
			{
				currentPuppet.SetActive(false);
			}

			currentPuppet = newPuppetGameObject;
			currentPuppet.SetActive(true);

			puppetSetup = newPuppetSetup;
			puppetSetup.enabled = true;

		}
	}

	/// <summary>
	/// Applies a girl at once, with no curtain, busy flag or null checks.
	/// </summary>
	public void SetupGirl(GirlConfigStatic girlConfig)
	{
		SetupPuppet(girlConfig.puppetType);
		puppetSetup.SetupGirl(girlConfig);
	}

	private void SetupGirlAnim(GirlConfigStatic girlConfig)
	{
		if(puppetSetup == null)
		{
			Debug.LogWarning("[DressUpMainActionZone] puppetSetup == NULL");
			return;
		}

		if(girlConfig == null)
		{
			Debug.LogWarning(string.Format("[DressUpMainActionZone] girlConfig == NULL"));
			return;
		}

		// While a curtain coroutine is running, this tap is ignored rather than queued.
		if(!_isGirlBeingSetup)
		{
			StartCoroutine ("_SetupGirl", girlConfig);
		}
	}
	
	private IEnumerator _SetupGirl(GirlConfigStatic girlConfig)
	{
		_isGirlBeingSetup = true;

		if(_curtainAnimator!=null)
		{
			_curtainAnimator.Play(CURTAIN_DO_IN, 0);
			yield return StartCoroutine (_curtainAnimator.WhilePlaying (CURTAIN_DO_IN, 0, 1));
		}

		SetupPuppet(girlConfig.puppetType);
		// The newly activated puppet gets one frame before the girl config is applied to it.
		yield return new WaitForEndOfFrame();
		puppetSetup.SetupGirl(girlConfig);

		yield return new WaitForEndOfFrame();

		if(_curtainAnimator!=null)
		{
			_curtainAnimator.Play(CURTAIN_DO_OUT, 0);
			yield return StartCoroutine (_curtainAnimator.WhilePlaying (CURTAIN_DO_OUT, 0, 1));
		}

		// The flag clears only after the "out" animation has ended, so the whole swap stays hidden
		// and blocks further girl taps.
		_isGirlBeingSetup = false;
	}

	private void SetupWardrobe(WardrobeConfigStatic wardrobeConfig)
	{
		if(dynamicSetup == null)
		{
			Debug.LogWarning("[DressUpMainActionZone] dynamicSetup == NULL");
			return;
		}

		if(wardrobeConfig == null)
		{
			Debug.LogWarning("[DressUpMainActionZone] wardrobeConfig == NULL");
			return;
		}

		dynamicSetup.ReBuildGarmentScrollAnim(wardrobeConfig);
	}

	public void SetupGarment(GarmentConfigStatic garmentConfig)
	{
		if(puppetSetup == null)
		{
			Debug.LogWarning("[DressUpMainActionZone] garmentConfig == NULL");
			return;
		}

		if(garmentConfig == null)
		{
			Debug.LogWarning("[DressUpMainActionZone] garmentConfig == NULL");
			return;
		}

		// The scene is fetched lazily; if it is still null, only the sound is skipped and the
		// garment is applied anyway.
		if(_scene == null)
		{
			GetScene();
		}

		if(_scene != null)
			_scene.PlayAudio(AUDIO_SETUPGARMENT);

		puppetSetup.SetupGarment(garmentConfig);
	}

	public void SetupDefaultWardrobe()
	{
		if(defaultGarmentConfig != null)
		{
			// Applies the whole default wardrobe at once, without the curtain.
			puppetSetup.SetupWardrobe(defaultGarmentConfig);	
		}
	}
	public void SetupDefaultWardrobeAnim()
	{
		if(defaultGarmentConfig != null)
		{
			StartCoroutine("_SetupDefaultWardrobeAnim");
		}
	}
	
	private IEnumerator _SetupDefaultWardrobeAnim()
	{
		// This coroutine sets the flag without checking it, so it can start while a girl setup is
		// running.
		_isGirlBeingSetup = true;

		if(_curtainAnimator!=null)
		{
			_curtainAnimator.Play(CURTAIN_DO_IN, 0);
			yield return StartCoroutine (_curtainAnimator.WhilePlaying (CURTAIN_DO_IN, 0, 1));
		}
		// All zones are cleared first, then the garments are applied one per frame; three garments
		// take three frames behind the curtain.
		puppetSetup.DeactivateAllZones();
		yield return new WaitForEndOfFrame();
		for(int i = 0; i< defaultGarmentConfig.garmentList.Count; i++)
		{
			puppetSetup.SetupGarment(defaultGarmentConfig.garmentList[i]);	
			yield return new WaitForEndOfFrame();
		}

		if(_curtainAnimator!=null)
		{
			_curtainAnimator.Play(CURTAIN_DO_OUT, 0);
			yield return StartCoroutine (_curtainAnimator.WhilePlaying (CURTAIN_DO_OUT, 0, 1));
		}

		_isGirlBeingSetup = false;
	}
	
	private void PhotoSessionManagement()
	{
		// The popup info id is stored before the popup state is entered so that the popup can read
		// it.
		PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.PHOTO_CONFIRMATION);
		SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_PHOTO_CONFIRMATION);	
	}
}
