using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A 2D drop or tap target, tagged Tags.ACTION_ZONE. It accepts the ActionObject types listed in
/// allowedActionObjectTypes. By actionMode it acts on a drop (OBJECT_HOLD: ManageReleasedActionObject
/// -> DoAction), as soon as a dragged object touches it (OBJECT_TAP), or when the finger holds the
/// zone itself for humanHoldTime seconds (HUMAN_HOLD -> DoAction()). Taps come through DoTap.
/// </summary>
public class ActionZone : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public ActionMode actionMode = ActionMode.OBJECT_HOLD;
	public List<ActionObjectDefinitions.ActionObjectType> allowedActionObjectTypes = new List<ActionObjectDefinitions.ActionObjectType>();
	public float humanHoldTime = 0.5f;

	// Shown while an allowed object is being dragged (ShowHelp/StopHelp).
	public GameObject dragHelp;

	// The zone's own help animations (IHelp components below it), played by ActivateHelp.
	protected List<IHelp> helpList;

	private bool _humanPressed;
	private float _humanPressedTime;

	protected bool showingHelp
	{
		get
		{
			if (helpList != null)
			{
				for (int i = 0; i < helpList.Count; i++)
				{
					if ((helpList[i] as MonoBehaviour) != null && helpList[i].IsPlaying())
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	protected virtual void Start()
	{
		if (dragHelp != null)
		{
			dragHelp.SetActive(false);
		}
	}

	protected virtual void Update()
	{
		// HUMAN_HOLD: one action per press, once it has been held long enough.
		if (_humanPressed && Time.time - _humanPressedTime >= humanHoldTime)
		{
			_humanPressed = false;
			DoAction();
		}
	}

	protected virtual void OnDestroy()
	{
		helpList = null;
	}

	public bool IsAllowedActionObject(ActionObject actionObject)
	{
		return actionObject != null && allowedActionObjectTypes != null && allowedActionObjectTypes.Contains(actionObject.actionObjectType);
	}

	/// <summary>
	/// A drop on this zone: the object goes back to its slot, then an allowed one acts when the zone
	/// acts on drops. The object reset comes first, so DoAction may place the object elsewhere.
	/// </summary>
	public virtual void ManageReleasedActionObject(ActionObject actionObject)
	{
		if (actionObject == null)
		{
			return;
		}
		actionObject.ResetActionObject();
		if (actionMode == ActionMode.OBJECT_HOLD && isActiveAndEnabled && IsAllowedActionObject(actionObject))
		{
			DoAction(actionObject);
		}
	}

	public void DoTap(ActionObject tapObject)
	{
		if (isActiveAndEnabled)
		{
			DoTapAction(tapObject);
		}
	}

	protected virtual void DoAction(ActionObject actionObject)
	{
		StopHelp();
		if (actionObject != null)
		{
			actionObject.ActionDone();
		}
	}

	protected virtual void DoAction()
	{
		StopHelp();
	}

	protected virtual void DoTapAction(ActionObject tapObject)
	{
		if (tapObject != null)
		{
			tapObject.ActionDone();
		}
	}

	public void ShowHelp()
	{
		if (dragHelp != null)
		{
			dragHelp.SetActive(true);
		}
	}

	public void StopHelp()
	{
		if (dragHelp != null)
		{
			dragHelp.SetActive(false);
		}
	}

	public void ActivateHelp()
	{
		if (helpList == null)
		{
			GetHelpInChildrenList();
		}
		for (int i = 0; i < helpList.Count; i++)
		{
			if ((helpList[i] as MonoBehaviour) != null)
			{
				helpList[i].Play();
			}
		}
	}

	public void DeactivateHelp()
	{
		if (helpList == null)
		{
			GetHelpInChildrenList();
		}
		for (int i = 0; i < helpList.Count; i++)
		{
			if ((helpList[i] as MonoBehaviour) != null)
			{
				helpList[i].Stop();
			}
		}
	}

	/// <summary>
	/// Collects the IHelp components below this zone, inactive ones included; called again when
	/// children move in or out.
	/// </summary>
	protected void GetHelpInChildrenList()
	{
		helpList = new List<IHelp>();
		foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (behaviour is IHelp)
			{
				helpList.Add((IHelp)behaviour);
			}
		}
	}

	// OBJECT_TAP: a dragged allowed object acts on first contact.
	void OnTriggerEnter2D(Collider2D other)
	{
		ContactEnter(other.gameObject);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		ContactEnter(collision.gameObject);
	}

	private void ContactEnter(GameObject other)
	{
		if (actionMode != ActionMode.OBJECT_TAP || !isActiveAndEnabled)
		{
			return;
		}
		ActionObjectDrag actionObject = other.GetComponent<ActionObjectDrag>();
		if (actionObject != null && actionObject.dragging && IsAllowedActionObject(actionObject))
		{
			DoAction(actionObject);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (actionMode == ActionMode.HUMAN_HOLD && isActiveAndEnabled)
		{
			_humanPressed = true;
			_humanPressedTime = Time.time;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		_humanPressed = false;
	}
}
