/// <summary>
/// ActionObjectDragAndTap que dependiendo de behaviour se permite drag o tap
/// </summary>
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Acts as a tap object or a drag object according to mode; in TAP mode all zone contact tracking
/// is ignored.
/// </summary>
public class ActionObjectDragAndTap : ActionObjectDrag
{
	public enum ActionObjectBehaviour
	{
		DRAG,
		TAP
	}

	public string soundIdTap;
	public string soundIdDrag;

	//Tap

	[DebugAttribute]
	public ActionObjectTap.ActionObjectTapState tapState;
	public ActionZone tapTarget;

	public float maxPressedTimeForTap = .25f;

	public ActionObjectBehaviour mode = ActionObjectBehaviour.TAP;
	
	public bool ignoreMultiTouchOnDragMode = true;

	
	protected override void Start()
	{
		base.Start();

		if (tapTarget == null)
		{
			Debug.LogWarning("[ActionObjectTap] tapTarget == NULL");
			// Falls back to any ActionZone in the scene; which one is returned is not defined when
			// there are several.
			tapTarget = (ActionZone)FindObjectOfType(typeof(ActionZone));
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (draggingObject == this)
		{
			draggingObject = null;
		}
	}

	protected override void Update()
	{
		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.Update();
			return;
		}
	
		// A press held longer than maxPressedTimeForTap seconds is no longer counted as a tap.
		if (tapState == ActionObjectTap.ActionObjectTapState.POTENTIAL_TAP && pressedTime > maxPressedTimeForTap)
		{
			tapState = ActionObjectTap.ActionObjectTapState.FREE;
		}
	}

	protected override void OnTriggerEnter2D(Collider2D collider)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.OnTriggerEnter2D(collider);
		}
	}

	protected override void OnTriggerExit2D(Collider2D collider)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.OnTriggerExit2D(collider);
		}
	}
	
	protected override void OnCollisionEnter2D(Collision2D collider)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.OnCollisionEnter2D(collider);
		}
	}

	protected override void OnCollisionExit2D(Collision2D collision)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.OnCollisionExit2D(collision);
		}
	}
	
	protected override void CollisionEnterHandler(ActionZone actionZone)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.CollisionEnterHandler(actionZone);
		}
	}
	
	protected override void CollisionExitHandler(ActionZone actionZone)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.CollisionExitHandler(actionZone);
		}
	}

	public override void OnDrag(PointerEventData eventData)
	{
		if (mode == ActionObjectBehaviour.DRAG)
		{
			//controlo si estoy clickeando un objeto diferente en otro dedo
			DragMode_OnDrag(eventData);
		}
		else
		{
			base.OnDrag(eventData);
		}
	}
	
	public override void OnMouseDownHandler(PointerEventData eventData)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			//controlo si estoy clickeando un objeto diferente en otro dedo
			DragMode_OnMouseDownHandler(eventData);
		}
		else if (tapState == ActionObjectTap.ActionObjectTapState.FREE)
		{
			tapState = ActionObjectTap.ActionObjectTapState.POTENTIAL_TAP;
			lastPressedTime = Time.time;

		}
	}
	
	public override void OnMouseUpHandler(PointerEventData eventData)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			//controlo si estoy clickeando un objeto diferente en otro dedo
			DragMode_OnMouseUpHandler(eventData);
			
		}
		else if (tapState == ActionObjectTap.ActionObjectTapState.POTENTIAL_TAP)
		{
			DoTap();
	
			tapState = ActionObjectTap.ActionObjectTapState.FREE;
		}
	}

	public override void OnMouseDragHandler(PointerEventData eventData)
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			//controlo si estoy clickeando un objeto diferente en otro dedo
			DragMode_OnMouseDragHandler(eventData);
		}
		else
		{
			// Any drag movement in TAP mode cancels the pending tap.
			tapState = ActionObjectTap.ActionObjectTapState.FREE;
		}
	}

	public override void ResetActionObject()
	{

		if (mode == ActionObjectBehaviour.DRAG)
		{
			base.ResetActionObject();
		}
		else
		{
			tapState = ActionObjectTap.ActionObjectTapState.FREE;
			this.hasToSpreadEventToScroll = true;
		}
	}

	public void DoTap()
	{
		
		if (mode == ActionObjectBehaviour.TAP
		    && tapTarget != null)
		{
			PlayTapSound();
			tapTarget.DoTap(this);
		}
	}

	/// <summary>
	/// Shared by every instance, so with ignoreMultiTouchOnDragMode only one object drags at a time
	/// across all fingers.
	/// </summary>
	[System.NonSerialized]private static ActionObjectDragAndTap draggingObject = null;
	
	private void DragMode_OnDrag(PointerEventData eventData)
	{
		//controlo si estoy clickeando un objeto diferente en otro dedo
		if (ignoreMultiTouchOnDragMode && Input.multiTouchEnabled)
		{
			//ya esta dragueando this
			if (draggingObject == this)
			{
				base.OnDrag(eventData);
			}
		}
		else
		{
			base.OnDrag(eventData);
		}
	}
	private void DragMode_OnMouseDownHandler(PointerEventData eventData)
	{
		//controlo si estoy clickeando un objeto diferente en otro dedo
		if (ignoreMultiTouchOnDragMode && Input.multiTouchEnabled)
		{
			//aun no hay objeto arrastrando
			if (draggingObject == null)
			{
				// Claimed on press, not on drag start, so another finger is locked out even before
				// this object starts moving.
				draggingObject = this;
				base.OnMouseDownHandler(eventData);
			}
		}
		else
		{
			base.OnMouseDownHandler(eventData);
		}
	}
	private void DragMode_OnMouseDragHandler(PointerEventData eventData)
	{
		//controlo si estoy clickeando un objeto diferente en otro dedo
		if (ignoreMultiTouchOnDragMode && Input.multiTouchEnabled)
		{
			//esta dragueando este
			if (draggingObject == this)
			{
				base.OnMouseDragHandler(eventData);
			}
		}
		else
		{
			base.OnMouseDragHandler(eventData);
		}
	}
	private void DragMode_OnMouseUpHandler(PointerEventData eventData)
	{
		//controlo si estoy clickeando un objeto diferente en otro dedo
		if (ignoreMultiTouchOnDragMode && Input.multiTouchEnabled)
		{
			//ya esta dragueando this
			if (draggingObject == this)
			{
				base.OnMouseUpHandler(eventData);
				// Released only by the owner; FakeMouseUpHandler and OnDestroy also clear it.
				draggingObject = null;
			}
		}
		else
		{
			base.OnMouseUpHandler(eventData);
		}
	}

	public override void FakeMouseUpHandler()
	{

		// Clears the lock whoever holds it, so a fake release on any instance frees it for all.
		if (draggingObject != null)
		{
			draggingObject = null;
		}
		base.FakeMouseUpHandler();
	}
}
