/*
 * Turns a short press into a tap sent to an ActionZone. A press while FREE enters POTENTIAL_TAP
 * and stamps lastPressedTime. Update drops back to FREE once pressedTime passes
 * maxPressedTimeForTap, and any drag movement does the same. Releasing while still in
 * POTENTIAL_TAP plays the tap sound and calls tapTarget.DoTap, and Start falls back to an
 * ActionZone found in the scene if none was assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionObjectTap : ActionObject
{
	public enum ActionObjectTapState
	{
		FREE,
		POTENTIAL_TAP,
		PRESSED
	}
	
	public ActionObjectTapState tapState;
	public ActionZone tapTarget;

	/// <summary>
	/// Seconds; with the default 0.25, a press held longer is not a tap.
	/// </summary>
	public float maxPressedTimeForTap = .25f;

	protected override void Start()
	{
		base.Start();

		if (tapTarget == null)
		{
			Debug.LogWarning("[ActionObjectTap] tapTarget == NULL");
			tapTarget = (ActionZone)FindObjectOfType(typeof(ActionZone));
		}
	}

	protected virtual void Update()
	{
		if (tapState == ActionObjectTapState.POTENTIAL_TAP && pressedTime > maxPressedTimeForTap)
		{
			tapState = ActionObjectTapState.FREE;
		}
	}

	public override void OnMouseDownHandler(PointerEventData eventData)
	{
		if (tapState == ActionObjectTapState.FREE)
		{
			tapState = ActionObjectTapState.POTENTIAL_TAP;
			lastPressedTime = Time.time;

		}
	}
	
	public override void OnMouseUpHandler(PointerEventData eventData)
	{
		if (tapState == ActionObjectTapState.POTENTIAL_TAP)
		{
			DoTap();
	
			tapState = ActionObjectTapState.FREE;
		}
	}

	public void DoTap()
	{
		if (tapTarget != null)
		{
			PlayTapSound();
			tapTarget.DoTap(this);
		}
	}

	public override void OnMouseDragHandler(PointerEventData eventData)
	{
		tapState = ActionObjectTapState.FREE;
	}

	public override void ResetActionObject()
	{
		base.ResetActionObject();

		tapState = ActionObjectTapState.FREE;
		this.hasToSpreadEventToScroll = true;
	}
}
