/*
 * Makes a UI object draggable with the pointer and hands its release to an ActionZone. A press
 * moves it from FREE to POTENTIAL_DRAG. The first drag movement that is large enough and inside
 * the allowed angle switches it to ON_DRAG, reparents it and makes it follow the pointer. Trigger
 * and collision callbacks keep the most recently entered allowed zone in currentActionZone. On
 * release that zone handles the object, or ResetActionObject returns it when there is none.
 * Showing help and disabling unrelated zones are switched on during the drag and undone on
 * release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class ActionObjectDrag : ActionObject
{

	/// <summary>
	/// FREE is idle, POTENTIAL_DRAG means pressed but not yet moved in the allowed direction, and
	/// ON_DRAG means the object follows the pointer.
	/// </summary>
	public enum ActionObjectDragState
	{
		FREE,
		POTENTIAL_DRAG,
		ON_DRAG,
		COMING_BACK
	}

	[HideInInspector]
	public bool dragging
	{
		get
		{
			return dragState == ActionObjectDragState.ON_DRAG;
		}
	}

	public ActionObjectDragState dragState;
	
	private float _x;
	private float _y;
	private float _z;

	/// <summary>
	/// World position captured when a drag starts; ResetPosition restores it when
	/// goToInitialPositionOnReleaseDrag is set.
	/// </summary>
	public Vector3 initialPosition = new Vector3();
	private Vector3 initialLocalPosition = new Vector3();
	/// <summary>
	/// Offset from the pointer's world point to the object at drag start, so the object keeps its
	/// grab point instead of snapping its pivot under the pointer.
	/// </summary>
	private Vector3 dragOffset = new Vector3();
	
	/// <summary>
	/// Half-width in degrees of the cone around dragAllowDirection inside which the first movement
	/// starts a drag; see HasToBeDragged.
	/// </summary>
	[Tooltip("Angulo de apertura que se considera apto para Drag")]
	public int angleRange = 30;
	public DragDefinitions.MovementDirection dragAllowDirection = DragDefinitions.MovementDirection.HORIZONTAL;
	
	/// <summary>
	/// Only values above zero enable the timeout in Update; the default -1 lets a drag last without
	/// limit.
	/// </summary>
	public float maxOnDragTime = -1;
	public bool goToInitialPositionOnReleaseDrag = true;

	/// <summary>
	/// When set, the collider is on only between press and release, so zone enter and exit
	/// callbacks fire only while the object is held.
	/// </summary>
	[Tooltip("Disable collider when not dragging")]
	public bool autoDisable;
	protected BoxCollider2D _boxCollider;
	
	/// <summary>
	/// Last allowed zone entered; on exit it is cleared only if it is still that same zone, so
	/// leaving an older zone does not drop a newer one.
	/// </summary>
	protected ActionZone currentActionZone;
	protected int actionZoneEnterCount;
		
	// Methods
	protected override void Start()
	{
		base.Start();
		
		_z = _transform.position.z;
		_boxCollider = GetComponent<BoxCollider2D>();
		
		if (autoDisable)
		{
			_boxCollider.enabled = false;
		}

		_image = GetComponent<Image>();
	}
	
	protected virtual void Update()
	{
		// A drag held longer than maxOnDragTime is cancelled by resetting the object.
		if (dragState == ActionObjectDragState.ON_DRAG && maxOnDragTime > 0 && pressedTime > maxOnDragTime)
		{
			ResetActionObject();
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D collider)
	{
		ActionZone actionZone = collider.gameObject.GetComponent<ActionZone>();
		
		if (actionZone == null || !actionZone.IsAllowedActionObject(this))
		{
			return;
		}
		
		CollisionEnterHandler(actionZone);
	}

	protected virtual void OnCollisionEnter2D(Collision2D collider)
	{
		ActionZone actionZone = collider.gameObject.GetComponent<ActionZone>();

		if (actionZone == null || !actionZone.IsAllowedActionObject(this))
		{
			return;
		}

		CollisionEnterHandler(actionZone);
	}

	protected virtual void CollisionEnterHandler(ActionZone actionZone)
	{
		currentActionZone = actionZone;
	}
	
	protected virtual void OnTriggerExit2D(Collider2D collider)
	{
		ActionZone actionZone = collider.gameObject.GetComponent<ActionZone>();
		
		if (actionZone == null || !actionZone.IsAllowedActionObject(this))
		{
			return;
		}
		
		CollisionExitHandler(actionZone);
	}

	protected virtual void OnCollisionExit2D(Collision2D collision)
	{
		ActionZone actionZone = collision.gameObject.GetComponent<ActionZone>();
		
		if (actionZone == null || !actionZone.IsAllowedActionObject(this))
		{
			return;
		}
		
		CollisionExitHandler(actionZone);
	}
	
	protected virtual void CollisionExitHandler(ActionZone actionZone)
	{
		if (actionZone != null && actionZone.IsAllowedActionObject(this))
		{
			if (currentActionZone == actionZone)
			{
				currentActionZone = null;
			}
		}
	}

	//######################################################################
	
	public override void OnMouseDownHandler(PointerEventData eventData)
	{
		if (autoDisable)
		{
			_boxCollider.enabled = true;
		}
		
		// Only a FREE object becomes a candidate; the drag itself starts on the first qualifying
		// movement in OnMouseDragHandler.
		if (dragState == ActionObjectDragState.FREE)
		{
			dragState = ActionObjectDragState.POTENTIAL_DRAG;
		}
	}

	public override void OnMouseDragHandler(PointerEventData eventData)
	{
		if (dragState == ActionObjectDragState.ON_DRAG)
		{
			if (showHelpOnDrag)
			{
				ShowHelp();
			}

			if (deactivateNotRelatedActionZones)
			{
				DeactivateNotRelatedZones();
			}

			PlayDragSound();
			
			FollowMouse();
		}
		else if (dragState == ActionObjectDragState.POTENTIAL_DRAG && HasToBeDragged(eventData))
		{
			// Sends OnEndDrag to the IEndDragHandler receivers reached by SendEvent, so a handler
			// tracking this gesture stops before the object takes it over.
			this.SendEvent<IEndDragHandler>((parent) => parent.OnEndDrag(eventData));

			this.lastPressedTime = Time.time;
			this.initialPosition = _transform.position;
			this.initialLocalPosition = _transform.localPosition;

			// Reparenting to parentWhenScrolling lets the object move outside its container;
			// ResetActionObject moves it back under parent.
			_transform.SetParent(this.parentWhenScrolling);
			
			// Example: object at (5,2) and pointer at world (4,1) give an offset of (1,1), which
			// FollowMouse adds back on each drag event.
			dragOffset = _transform.position - Camera.main.ScreenToWorldPoint(
				new Vector3(eventData.position.x, eventData.position.y, 0f));

			dragState = ActionObjectDragState.ON_DRAG;
			this.hasToSpreadEventToScroll = false;

			// The swap is applied once per drag; ResetActionObject restores the backed-up sprite
			// and divides the scale by the same ratio.
			if (!_isSpriteSwap)
			{
				ToolConfigStatic tData = this.data as ToolConfigStatic;
				if (tData != null && tData.swapSprite != null && _image != null)
				{
					_spriteBackup = _image.overrideSprite;
					_image.overrideSprite = tData.swapSprite;
					_image.transform.gameObject.transform.localScale = _image.transform.gameObject.transform.localScale
					 * tData.swapScaleRatio;
					_isSpriteSwap = true;
				}
			}
		}
		else
		{
			// A first movement that is too small or outside the allowed angle abandons the press,
			// and the object stays FREE until the next press.
			dragState = ActionObjectDragState.FREE;
		}
	}
	
	/// <summary>
	/// Ends a drag without a pointer event, with the same drop-or-reset logic as OnMouseUpHandler
	/// but without stopping the drag sound or re-enabling unrelated zones.
	/// </summary>
	public virtual void FakeMouseUpHandler()
	{
		if (showHelpOnDrag)
		{
			StopHelp();
		}
		
		if (autoDisable)
		{
			_boxCollider.enabled = false;
		}
		
		if (dragState == ActionObjectDragState.ON_DRAG)
		{
			if (currentActionZone == null)
			{
				ResetActionObject();
			}
			else
			{
				currentActionZone.ManageReleasedActionObject(this);
			}

			dragState = ActionObjectDragState.FREE;
		}
		else if (dragState == ActionObjectDragState.POTENTIAL_DRAG)
		{
			dragState = ActionObjectDragState.FREE;
		}
	}

	public override void OnMouseUpHandler(PointerEventData eventData)
	{
		if (showHelpOnDrag)
		{
			StopHelp();
		}

		if (deactivateNotRelatedActionZones)
		{
			ActivateNotRelatedZones();
		}

		StopDragSound();
		
		if (autoDisable)
		{
			_boxCollider.enabled = false;
		}
		
		// Released outside any allowed zone, the object is reset; otherwise the zone decides what
		// happens to it. The state becomes FREE afterwards in both cases.
		if (dragState == ActionObjectDragState.ON_DRAG)
		{
			if (currentActionZone == null)
			{
				ResetActionObject();
			}
			else
			{
				currentActionZone.ManageReleasedActionObject(this);
			}

			dragState = ActionObjectDragState.FREE;
		}
		else if (dragState == ActionObjectDragState.POTENTIAL_DRAG)
		{
			dragState = ActionObjectDragState.FREE;
		}
	}

	private void ResetPosition()
	{
		_transform.position = initialPosition;
	}
	
	public override void ResetActionObject()
	{
		// Undoes the drag start: reparents under parent, lets events spread to the scroll again,
		// optionally restores initialPosition and forgets the current zone.
		_transform.SetParent(this.parent);
		this.dragState = ActionObjectDragState.FREE;
		this.hasToSpreadEventToScroll = true;

		if (goToInitialPositionOnReleaseDrag)
		{
			ResetPosition();
		}
		
		ResetActionZoneCounter();

		ToolConfigStatic tData = this.data as ToolConfigStatic;
		if (_image != null && _spriteBackup != null && _isSpriteSwap)
		{
			_image.overrideSprite = _spriteBackup;
			_image.transform.gameObject.transform.localScale =
				_image.transform.gameObject.transform.localScale / tData.swapScaleRatio;

			_isSpriteSwap = false;
			_spriteBackup = null;
		}

		isReseted = true;
	}

	public void ResetActionZoneCounter()
	{
		currentActionZone = null;
	}

	private void FollowMouse()
	{
		// Reads Input.mousePosition rather than the drag event's position.
		var worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + dragOffset;
		base.transform.position = worldPosition;
	}

	private Image _image;
	private bool _isSpriteSwap;
	private Sprite _spriteBackup;
	
	/// <summary>
	/// Zero or tiny deltas (magnitude 1 or less) are rejected. For HORIZONTAL the angle is
	/// atan(dy/dx), measured from the horizontal axis; for VERTICAL it is atan(dx/dy), from the
	/// vertical. Example with HORIZONTAL and angleRange 30: delta (10,3) gives about 16.7 degrees
	/// and starts a drag, while (3,10) gives about 73 degrees and does not. Since atan ignores the
	/// sign of the whole ratio, movement either way along the axis qualifies.
	/// </summary>
	private bool HasToBeDragged(PointerEventData eventData)
	{
		if (eventData.delta.x == 0 && eventData.delta.y == 0)
		{
			return false;
		}

		if (eventData.delta.magnitude <= 1)
		{
			return false;
		}

		if (this.dragAllowDirection == DragDefinitions.MovementDirection.VERTICAL)
		{
			_x = eventData.delta.x;
			_y = eventData.delta.y;
		}
		else
		{
			_x = eventData.delta.y;
			_y = eventData.delta.x;
		}
		
		// A zero denominator gives an infinite ratio and so ±90 degrees, which falls outside any
		// range below 90.
		float angle = Mathf.Rad2Deg * Mathf.Atan(_x / _y);

		if (angle >= -1 * angleRange && angle <= angleRange)
		{
			return true;
		}

		return false;
	}

	//Bonus code
	[Tooltip("Show help when dragging in Action Zone")]
	public bool showHelpOnDrag = false;
	private List<ActionZone> relatedActionZones;

	/// <summary>
	/// Guard so ShowHelp, called on every drag event, reaches the zones only once until StopHelp
	/// runs.
	/// </summary>
	private bool showingHelp = false;

	private ActionObjectDefinitions.ActionObjectType lastActionObjectType = ActionObjectDefinitions.ActionObjectType.NONE;
	/// <summary>
	/// True while unrelated zones are enabled; it keeps DeactivateNotRelatedZones and
	/// ActivateNotRelatedZones from repeating work.
	/// </summary>
	private bool activedOtherZones = true;
	public bool deactivateNotRelatedActionZones = false;
	private List<ActionZone> notRelatedActionZones;

	void ShowHelp()
	{
		if (showingHelp)
		{
			return;
		}

		showingHelp = true;

		List<ActionZone> zones = GetRelatedActionZones();

		if (zones != null && zones.Count > 0)
		{
			for (int i = 0; i < zones.Count; i++)
			{
				zones[i].ShowHelp();
			}
		}
	}

	public void StopHelp()
	{
		if (!showingHelp)
		{
			return;
		}

		List<ActionZone> zones = GetRelatedActionZones();

		if (zones != null && zones.Count > 0)
		{
			for (int i = 0; i < zones.Count; i++)
			{
				zones[i].StopHelp();
			}
		}

		showingHelp = false;
	}

	private void ActivateNotRelatedZones()
	{
		if (activedOtherZones)
		{
			return;
		}

		List<ActionZone> zones = GetNotRelatedActionZones();

		if (zones != null && zones.Count > 0)
		{
			for (int i = 0; i < zones.Count; i++)
			{
				zones[i].GetComponent<BoxCollider2D>().enabled = true;
				zones[i].enabled = true;
			}
		}

		activedOtherZones = true;
	}

	private void DeactivateNotRelatedZones()
	{
		if (!activedOtherZones)
		{
			return;
		}

		List<ActionZone> zones = GetNotRelatedActionZones();

		if (zones != null && zones.Count > 0)
		{
			for (int i = 0; i < zones.Count; i++)
			{
				// Both the collider and the component are switched off, so these zones get no
				// physics callbacks and their own Update stops.
				zones[i].GetComponent<BoxCollider2D>().enabled = false;
				zones[i].enabled = false;
			}
		}

		activedOtherZones = false;
	}

	private List<ActionZone> GetRelatedActionZones()
	{
		// The cache is dropped when actionObjectType changes, and rebuilt when empty by scanning
		// every object tagged Tags.ACTION_ZONE and keeping those that accept this object.
		if (lastActionObjectType != actionObjectType)
		{
			if (relatedActionZones != null)
			{
				relatedActionZones.Clear();
			}

			relatedActionZones = null;
			lastActionObjectType = actionObjectType;
		}

		if (relatedActionZones == null || relatedActionZones.Count == 0)
		{
			relatedActionZones = new List<ActionZone>();
			GameObject[] actionZones = GameObject.FindGameObjectsWithTag(Tags.ACTION_ZONE);

			if (actionZones != null && actionZones.Length > 0)
			{
				for (int i = 0; i < actionZones.Length; i++)
				{
					ActionZone actionZone = actionZones[i].GetComponent<ActionZone>();

					if (actionZone != null && actionZone.IsAllowedActionObject(this))
					{
						relatedActionZones.Add(actionZone);
					}
				}
			}
		}

		return relatedActionZones;
	}

	private List<ActionZone> GetNotRelatedActionZones()
	{
		if (lastActionObjectType != actionObjectType)
		{
			if (notRelatedActionZones != null)
			{
				notRelatedActionZones.Clear();
			}

			notRelatedActionZones = null;
			lastActionObjectType = actionObjectType;
		}

		// Unlike the related list, this one is rebuilt by a tag scan on every call.
		notRelatedActionZones = new List<ActionZone>();
		GameObject[] anctionZones = GameObject.FindGameObjectsWithTag(Tags.ACTION_ZONE);

		if (anctionZones != null && anctionZones.Length > 0)
		{
			for (int i = 0; i < anctionZones.Length; i++)
			{
				ActionZone actionZone = anctionZones[i].GetComponent<ActionZone>();

				if (actionZone != null && !actionZone.IsAllowedActionObject(this))
				{
					notRelatedActionZones.Add(actionZone);
				}
			}
		}

		return notRelatedActionZones;
	}
}
