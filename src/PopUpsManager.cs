/*
 * Drives pop-up groups for one scene: callers queue open and close requests, and Update takes them
 * one at a time, only while the manager is idle. Opening a group while another is shown runs
 * GetParList, CloseOld and OpenNew in order on a coroutine stack, so layers whose prefabs match at
 * the bottom of both groups are kept and only the rest are animated out, destroyed and replaced.
 * Waits use unscaled time, and an exclusive group makes every other PopUpsManager mark its layers
 * inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using System;

public static class PopUpsDefinitions
{
	/// <summary>
	/// Group ids for ShowPopUpGroup; matching is case-insensitive because both stored ids and
	/// requested names are lowercased.
	/// </summary>
	public static readonly string SETTINGS_EMAIL = "settings_email";
	public static readonly string SETTINGS_PARENTS = "settings_parents";
	public static readonly string SETTINGS_CREDITS = "settings_credits";
	public static readonly string SETTINGS_SETTINGS = "settings_settings";
	public static readonly string INVALID_DOB = "dob_invalid";
	public static readonly string GROWNUPS = "grownups";
	public static readonly string TOPSECRET_SCROLL = "topsecret_characterscroll";
	public static readonly string TOPSECRET_MENU = "topsecret_charactermenu";
	public static readonly string TOPSECRET_PERSONALFILE = "topsecret_personalfile";
	public static readonly string TOPSECRET_LOGS = "topsecret_logs";
	public static readonly string TOPSECRET_MISCS = "topsecret_miscs";
	public static readonly string REPLAY_ACTIVITY = "replay_activity";
	public static readonly string RESUME_ACTIVITY = "resume_activity";
	public static readonly string REPLAY_HISTORY = "replay_history";
	public static readonly string LOCKED_STORY = "lockedstory";
	public static readonly string COMING_SOON = "coming_soon";
	public static readonly string UPDATED_TO_V2 = "updated_to_v2";
	public static readonly string DOB = "dob";
	public static readonly string MENU = "menu";
	public static readonly string PURCHASE = "purchase";
	public static readonly string PURCHASE_MESSAGE = "purchase_message";
	public static readonly string RESTORE_PURCHASES = "restore_purchases";
	public static readonly string RESTORE_PURCHASES_MESSAGE = "restore_purchases_message";
	public static readonly string POPUP_TASKS = "popup_taskgui";
	public static readonly string POPUP_AGEGATE = "popup_agegate";
	public static readonly string POPUP_PHOTO_CONFIRMATION = "PopUpPhotoConfirmation";
	public static readonly string POPUP_GENERIC_INFO = "PopUpGenericInfo";
	public static readonly string POPUP_INFO = "popUpInfo";
	public static readonly string POPUP_PURCHASE_X1 = "PopUp_Purchase_x1";
	public static readonly string POPUP_PURCHASE_X2 = "PopUp_Purchase_x2";
	public static readonly string POPUP_PURCHASE_X3 = "PopUp_Purchase_x3";
	public static readonly string POPUP_PURCHASE_X4 = "PopUp_Purchase_x4";
}

[System.Serializable]
public class PopUpActionIntention
{
	public PopUpActionType actionType;
	public string assetName;

	public PopUpActionIntention(PopUpActionType actionType, string assetName)
	{
		this.actionType = actionType;
		this.assetName = assetName;
	}
}

public delegate void OpenResultHandler(bool result);

public class PopUpsManager : ScenePlug
{
	protected bool _allLayersInactive = false;
	public bool allLayersInactive
	{
		get
		{
			return _allLayersInactive;
		}
		set
		{
			// Layers are refreshed only on a real change, so setting the same value again does
			// nothing.
			bool changed = false;
			if(_allLayersInactive != value)
			{
				changed = true;
			}
			_allLayersInactive = value;

			if(changed)
			{
				UpdateLayers();
			}
		}
	}

	public event System.Action OnAllClosed;
	public event System.Action OnOpenedOk;

	public PopUpLayer mainLayer;

	protected PopUpsManagerState _state;
	[SerializeField]
	private PopUpsManagerState currentState = PopUpsManagerState.IDLE;
	public PopUpsManagerState state
	{ 
		get
		{ 
			return _state;
		}
	}

	public PopUpGroupAsset currentGroup;
	public PopUpGroupAsset nextGroup;
	/// <summary>
	/// Index of the first layer that differs between the old and new group; layers below it are
	/// kept, those at or above it are closed and rebuilt.
	/// </summary>
	public int fromIndex;

	/// <summary>
	/// FIFO queue of requests, consumed at most one per frame by Update.
	/// </summary>
	public List<PopUpActionIntention> intentions = new List<PopUpActionIntention>();
	protected CoroutineStack cStack;

	public Transform placeholder;

	protected PopUpsManager[] allManagers;

	public List<PopUpGroupAsset> popUps = new List<PopUpGroupAsset>();

	public bool ArePopupsActive
	{
		get
		{ 
			return currentGroup != null;
		}
	}

	public Dictionary<string, PopUpGroupAsset> popUpsByName = new Dictionary<string, PopUpGroupAsset>();
	public List<PopUpLayer> currentGroupPopUps = new List<PopUpLayer>();

	#region implemented abstract members of ScenePlug

	protected override void Start ()
	{
		base.Start();

		GameManager.Instance.BeforeInitLevel += OnSceneInit;
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		popUpsByName.Clear();
		foreach(PopUpGroupAsset p in popUps)
		{
			// Ids are lowercased as keys, so two assets whose ids differ only in case make Add
			// throw.
			popUpsByName.Add(p.id.ToLower(), p);
		}

		cStack = CoroutineStackManager.Instance.Create();

		// Removing before adding keeps repeated enables from registering closeIfAny more than once
		// for level unloads.
		GameManager.Instance.BeforeUnloadLevelCoroutine.RemoveFunc<BaseScene> (closeIfAny);
		GameManager.Instance.BeforeUnloadLevelCoroutine.Add<BaseScene> (closeIfAny, GetCurrentScene, -200);
	}

	protected override void Update ()
	{
		base.Update();

		if(initialized)
		{
			if(intentions.Count > 0 && state == PopUpsManagerState.IDLE)
			{
				PopUpActionIntention pa = intentions[0];
				intentions.RemoveAt(0);

				if(pa.actionType == PopUpActionType.CLOSE)
				{
					CloseCurrentPopUpProccess();
				}
				else if(pa.actionType == PopUpActionType.OPEN)
				{
					doShowPopUpGroup(pa.assetName);
				}
			}
		}

		currentState = state;
	}

	protected override void OnDestroy ()
	{
		if(GameManager.exists)
		{
			GameManager.Instance.BeforeUnloadLevelCoroutine.RemoveFunc<BaseScene> (closeIfAny);
		}

		base.OnDestroy ();
	}

	protected override void OnSceneInit (BaseScene scene)
	{
		base.OnSceneInit(scene);
	}

	public virtual void ShowPopUpGroup(string popUpGroup)
	{
		intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, popUpGroup));
	}

	protected void doShowPopUpGroup(string popUpGroup)
	{
		// Fires before the name is checked, so listeners are notified even for an undefined group.
		if(OnOpenedOk != null){
			OnOpenedOk();
		}


		if(!popUpsByName.ContainsKey(popUpGroup.ToLower()))
		{
			Debug.LogError(popUpGroup + " not defined.");
			return;
		}


		PopUpGroupAsset a = popUpsByName[popUpGroup.ToLower()];
		// Reopening the shown group queues a full close followed by a fresh open instead of
		// running the shared-prefix path.
		if(a == currentGroup)
		{
			intentions.Add(new PopUpActionIntention(PopUpActionType.CLOSE, currentGroup.id));
			intentions.Add(new PopUpActionIntention(PopUpActionType.OPEN, currentGroup.id));
		}
		else
		{
			nextGroup = a;
			StartCoroutine("showingPopUpGroup");
		}
	}

	protected void testExclusive()
	{
		bool othersInactive = false;

		// Only an open exclusive group silences the others; when none is open, or it is not
		// exclusive, every other manager is released.
		othersInactive = currentGroup != null && currentGroup.exclusive;

		allManagers =  FindObjectsOfType<PopUpsManager>();

		foreach(PopUpsManager pum in allManagers)
		{
			if(pum != this)
			{
				pum.allLayersInactive = othersInactive;
			}
		}
	}

	public IEnumerator closeIfAny (BaseScene scene)
	{
		if(currentGroup != null)
		{
			// During a level unload every layer is closed, none kept, and the unload waits for the
			// outro to finish.
			fromIndex = 0;
			yield return StartCoroutine(CloseOld());
		}

		yield return new WaitForEndOfFrame();
	}

	public void CloseCurrentPopUp()
	{
		intentions.Add(new PopUpActionIntention(PopUpActionType.CLOSE, currentGroup.id));
	}

	protected void CloseCurrentPopUpProccess()
	{
		if(state != PopUpsManagerState.IDLE) return;

		if(currentGroup != null)
		{
			_state = PopUpsManagerState.CLOSING;
			fromIndex = 0;
			// CloseOld is started but not awaited, so the main layer, the scene and the callbacks
			// below are re-enabled while the outro is still playing.
			StartCoroutine(CloseOld());
		}

		//Pone el servicio de input activo
		mainLayer.ActivateButtons();

		Scene s = currentScene as Scene;
		if(s != null)
		{
			s.ActivateButtons();
		}

		OnAllPopUpsClosed();

		if(OnAllClosed != null)
		{
			OnAllClosed();
		}
	}

	protected virtual void OnAllPopUpsClosed()
	{
	}

	protected IEnumerator showingPopUpGroup()
	{
		fromIndex = 0;

		cStack.Clear();

		// With nothing shown there is nothing to keep or close, so fromIndex stays 0 and OpenNew
		// builds every layer.
		if(currentGroup != null)
		{
			cStack.Add(GetParList);
			cStack.Add(CloseOld);
		}
		cStack.Add(OpenNew);

		cStack.Run();

		while(cStack.running)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	protected IEnumerator GetParList()
	{
		PopUpLayer cOld = currentGroup.prefab[0].popupPrefab;
		PopUpLayer cNew = nextGroup.prefab[0].popupPrefab;

		int i = 0;
		// Counts leading positions where both groups use the same prefab. Example: old [A, B, C]
		// and new [A, B, D] match at 0 and 1 and break at 2, so fromIndex is 2: A and B stay, C is
		// destroyed and D created. With old [A, B] and new [A, B, C] the loop stops at the shorter
		// length, 2.
		for(;cOld != null && cNew != null && i < Mathf.Min(nextGroup.prefab.Count, currentGroup.prefab.Count); i++)
		{
			if(i < nextGroup.prefab.Count)
			{
				cNew = nextGroup.prefab[i].popupPrefab;
			}

			if(i < currentGroupPopUps.Count)
			{
				cOld = currentGroup.prefab[i].popupPrefab;
			}

			if(cNew != cOld)
			{
				break;
			}
		}

		fromIndex = i;

		yield return null;
	}

	protected virtual IEnumerator CloseOld()
	{
		_state = PopUpsManagerState.CLOSING;
		int i = 0;
		// Every layer, including those that will be kept, loses input and receives OnClose;
		// OpenNew later sends OnOpen to the kept ones.
		while(i < currentGroupPopUps.Count)
		{
			currentGroupPopUps[i].DeactivateButtons();
			currentGroupPopUps[i].OnClose(currentGroup);
			i++;
		}
		i = currentGroupPopUps.Count - 1;
		float duration = 0;
		// Outros play top-down for the layers being removed, and the wait below lasts as long as
		// the longest one.
		while(i >= fromIndex)
		{
			PopUpLayer pul = currentGroupPopUps[i];
			pul.DoOut();
			if(pul.doOutSeconds > duration)
			{
				duration = pul.doOutSeconds;
			}
			i--;
		}

		float init = Time.unscaledTime;
		float end = init + duration;
		while(Time.unscaledTime < end)
		{
			yield return new WaitForEndOfFrame();
		}

		i = currentGroupPopUps.Count - 1;
		while(i >= fromIndex)
		{
			PopUpLayer pul = currentGroupPopUps[i];

			Destroy(pul.gameObject);
			currentGroupPopUps.RemoveAt(i);

			i--;
		}

		// Cleared even when lower layers survive; OpenNew re-links them to the new group.
		currentGroup = null;

		testExclusive();

		_state = PopUpsManagerState.IDLE;
	}

	protected IEnumerator OpenNew()
	{
		_state = PopUpsManagerState.OPENING;

		// The first call sees currentGroup null, since CloseOld cleared it or nothing was open, so
		// other managers are released before the second call applies the new group's exclusivity.
		testExclusive();

		currentGroup = nextGroup;

		testExclusive();

		nextGroup = null;

		int i = fromIndex;
		float duration = 0;

		int ti = 0;
		while(ti < i)
		{
			currentGroupPopUps[ti].OnOpen(currentGroup);
			ti++;
		}

		while(i < currentGroup.prefab.Count)
		{
			PopUpLayer pul = Instantiate(currentGroup.prefab[i].popupPrefab, Vector3.zero, Quaternion.identity);
			pul.manager = this;

			// Parenting with worldPositionStays false and zeroing anchoredPosition centers the
			// layer on the placeholder; the prefab root must be a RectTransform.
			pul.transform.SetParent(placeholder, false);
			(pul.transform as RectTransform).anchoredPosition = Vector3.zero;

			// Input stays off during the intro; the top layer is enabled only after the longest
			// intro has elapsed.
			pul.DeactivateButtons();
			pul.OnOpen(currentGroup);
			pul.DoIn();
			pul.SetVisible(false);

			currentGroupPopUps.Add(pul);

			if(pul.doInSeconds > duration)
			{
				duration = pul.doInSeconds;
			}

			i++;
		}

		//Espera un frame para que se reactualice el canvas
		yield return new WaitForEndOfFrame();

		int l = currentGroupPopUps.Count;
		i = 0;
		while(i < l)
		{
			currentGroupPopUps[i].SetVisible(true);
			i++;
		}

		if(currentGroup.prefab.Count > 0)
		{
			// When the main layer disallows scene raycasts, the scene's buttons are turned off
			// while the group is open.
			if(!mainLayer.sceneRaycastActive)
			{
				Scene s = currentScene as Scene;
				if(s != null)
				{
					s.DeactivateButtons();
				}
			}

			// Each entry's below setting decides the layer under it: entry 0 controls mainLayer,
			// entry i controls layer i - 1. Example: [A with DISABLED, B with ENABLED] deactivates
			// mainLayer and activates A. Any other PopUpBlock value leaves that layer as it is.
			switch(currentGroup.prefab[0].below)
			{
				case PopUpBlock.DISABLED:
					mainLayer.DeactivateButtons();
					break;

				case PopUpBlock.ENABLED:
					mainLayer.ActivateButtons();
					break;
			}

			if(currentGroup.prefab.Count > 1)
			{
				for(i = 1; i < currentGroup.prefab.Count; i++)
				{
					switch(currentGroup.prefab[i].below)
					{
						case PopUpBlock.DISABLED:
							currentGroupPopUps[i - 1].DeactivateButtons();
							break;
	
						case PopUpBlock.ENABLED:
							currentGroupPopUps[i - 1].ActivateButtons();
							break;
					}
				}
			}
		}

		float init = Time.unscaledTime;
		float end = init + duration;
		while(Time.unscaledTime < end)
		{
			yield return new WaitForEndOfFrame();
		}

		// Only the topmost layer is enabled here; lower layers keep whatever the below rules set.
		currentGroupPopUps[currentGroupPopUps.Count - 1].ActivateButtons();
		_state = PopUpsManagerState.IDLE;
	}

	protected void UpdateLayers()
	{
		foreach(PopUpLayer pul in currentGroupPopUps)
		{
			pul.UpdateLayer();
		}

		mainLayer.UpdateLayer();
	}
	#endregion
}
