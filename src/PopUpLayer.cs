/*
 * A pop-up layer that plays its intro and outro clips in unscaled time and switches its own input
 * on and off through its CanvasGroup. The manager instantiates it, waits on doInSeconds and
 * doOutSeconds, and toggles its buttons while groups open and close.
 */
using UnityEngine;

public class PopUpLayer : PopUpLayerEventsBase
{
	[SerializeField]
	AnimationClip doInClip;
	[SerializeField]
	AnimationClip doOutClip;
	public Animation anim;

	public bool layerActive = true;
	public bool sceneRaycastActive = true;

	protected override void OnEnable()
	{
		base.OnEnable();

		if(anim == null)
		{
			anim = GetComponent<Animation>();
		}
		if(anim != null)
		{
			// Clearing first leaves the Animation holding just the two configured clips, each
			// keyed by its own name.
			anim.Clear();
			anim.AddClip(doInClip, doInClip.name);
			anim.AddClip(doOutClip, doOutClip.name);
		}

		group = GetComponent<CanvasGroup>();
		canvas = GetComponent<Canvas>();
	}

	public void DoIn()
	{
		if(anim != null)
		{
			anim.PlayUnscaled(doInClip);
		}
	}

	public void DoOut()
	{
		if(anim != null)
		{
			anim.PlayUnscaled(doOutClip);
		}
	}

	public float doInSeconds
	{ 
		get
		{
			if(doInClip != null)
			{
				return doInClip.length;
			}
			// No clip means no wait, so the manager's unscaled wait for this layer becomes zero.
			return 0;
		}
	}

	public float doOutSeconds
	{ 
		get 
		{
			if(doOutClip != null)
			{
				return doOutClip.length;
			}
			return 0;
		}
	}

	public void DeactivateButtons()
	{
		// Clearing interactive also makes isInteractive false, so UpdateLayer leaves interactable
		// off.
		interactive = false;
		group.interactable = false;
		group.blocksRaycasts = false;
		UpdateLayer();
		OnDeactivateButtons();
	}

	protected virtual void OnDeactivateButtons()
	{
	}

	public void SetVisible(bool visible)
	{
	}

	/// <summary>
	/// UpdateLayer runs last, so interactable stays false while the manager has allLayersInactive.
	/// </summary>
	public void ActivateButtons()
	{
		interactive = true;
		group.interactable = true;
		group.blocksRaycasts = true;
		UpdateLayer();
		OnActivateButtons();
	}

	protected virtual void OnActivateButtons()
	{
	}

	public virtual void OnOpen(PopUpGroupAsset asset)
	{
	}

	public virtual void OnClose(PopUpGroupAsset asset)
	{
	}

	public void GoTo(string state)
	{
		// Only queues an open request; the manager acts on it in a later Update once it is idle.
		manager.ShowPopUpGroup(state);
	}

	public virtual void BtnClose()
	{
		manager.CloseCurrentPopUp();
	}
}
