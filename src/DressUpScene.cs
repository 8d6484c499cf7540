/*
 * Dress-up scene. On Init it starts the dynamic setup and puts a wait coroutine at the front of
 * the GameManager's after-init list, which removes itself once setup reports done. It also tracks
 * analytics and links to the photo session manager, finding it by tag if none is assigned. The
 * manager's events are subscribed on Init and unsubscribed in OnDestroy. Starting a photo session
 * deactivates the scene, finishing one reactivates it after one second, and a gallery save failure
 * shows an info popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using com.CYNORIX.GameManagerFramework.Proxy;
using com.CYNORIX.GameManagerFramework.Interfaces;

public class DressUpScene : TALRATROScene
{
	[RedNull]
	public DressUpSetup dynamicSetup;

	public PhotoSessionManager photoSessionManager;

	
	public override void Init()
	{		
		base.Init();

		if(dynamicSetup != null)
		{
			dynamicSetup.InitializeScene();
			// Registered only when dynamicSetup exists; the coroutine is added to the front of the
			// list.
			SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.AddFirst(WaitForInitializeScene);
		}
		
		//Track scene load.
		AnalyticsManager.GetInstance().TrackPlayInScene();
		
		if(photoSessionManager == null)
		{
			// Used only when no manager is assigned in the inspector; if the tag is absent, the
			// photo events are simply not connected.
			GameObject photoSessionManagerGameObject = GameObject.FindGameObjectWithTag(Tags.PHOTOSESSION_MANAGER);
			if(photoSessionManagerGameObject != null)
			{
				photoSessionManager = photoSessionManagerGameObject.GetComponent<PhotoSessionManager>();
			}
		}
		
		if(photoSessionManager != null)
		{
			photoSessionManager.OnSavingInGalleryFail += OnSavingInGalleryFail;
			photoSessionManager.OnPhotoSessionStarted += OnStartedPhotoSession;
			photoSessionManager.OnPhotoSessionFinished += OnFinishedPhotoSession;
		}
	}

	private IEnumerator WaitForInitializeScene()
	{
		while(!dynamicSetup.IsSetup)
		{
			yield return new WaitForEndOfFrame();
		}
		// The coroutine removes itself from the after-init list once setup has finished.
		SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.RemoveFunc(WaitForInitializeScene);
		yield return null;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(photoSessionManager != null)
		{
			photoSessionManager.OnSavingInGalleryFail -= OnSavingInGalleryFail;
			photoSessionManager.OnPhotoSessionStarted -= OnStartedPhotoSession;
			photoSessionManager.OnPhotoSessionFinished -= OnFinishedPhotoSession;
		}
	}

	/// <summary>
	/// This empty override gives the scene no potential-purchase setup.
	/// </summary>
	protected override void SetupPotentialPurchase()
	{
	}
	
	public override void GoHome()
	{
		// Tracking runs before base.GoHome, with a NONE result and a zero value.
		AnalyticsManager.GetInstance().TrackFinishPlayInScene(
			AnalyticsEndSceneResultType.NONE,
			0);
		base.GoHome();
	}


	private void OnSavingInGalleryFail()
	{
		PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.PHOTO_ERROR);
		SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_GENERIC_INFO);	
	}
	
	private void OnStartedPhotoSession()
	{
		DeactivateAll();
	}

	private void OnFinishedPhotoSession()
	{
		// Reactivation waits one second after the session ends.
		StartCoroutine(_DelayedActivation(1f));
	}

	private IEnumerator _DelayedActivation(float delay)
	{
		yield return new WaitForSeconds(delay);
		ActivateAll();
	}
}
