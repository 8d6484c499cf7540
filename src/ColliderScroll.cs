/*
 * Turns drags on this object's collider into horizontal panning of movementCamera, clamped between
 * the x positions of movementMin and movementMax, with optional inertia after release. Pointer
 * down stamps the time and clears the drag flag. A click that follows quickly, and without a drag
 * when dragDeactivateClick is set, is sent as an "OnClick" message with the event data to every
 * OnClickReceivers object. Stop clears the inertia.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class ColliderScroll : CustomMono,
	IInitializePotentialDragHandler,
	IBeginDragHandler,
	IEndDragHandler,
	IDragHandler,
	IPointerClickHandler,
	IPointerDownHandler,
	IPointerUpHandler{

	public Transform movementCamera;
	[RedNull][Range(0.1f, 10f)]
	public float movementMultiplier = 1;
	[RedNull]
	public Transform movementMin;
	[RedNull]
	public Transform movementMax;

	public bool useInertia = true;
	[Range(0, 1f)]
	public float decelerationRate = 0.1f;

	public bool dragDeactivateClick = true;
	[Range(0.1f, 99.9f)]
	public float maxTimeForClick = 1f;
	public GameObject[] OnClickReceivers;


	float _time;
	bool _hasDragged;
	private bool _dragging;
	private float _velocity;
	private Vector3 _prevPosition;

	protected override void Awake()
	{
		base.Awake();
	}
		
	// Use this for initialization
	protected virtual void Start () {
	
	}
		
	public void OnPointerDown (PointerEventData eventData)
	{

		_time = Time.unscaledTime;
		_hasDragged = false;
	}
		
	public void OnPointerUp (PointerEventData eventData)
	{
	}	
	
	public void OnPointerClick (PointerEventData eventData)
	{
		// A press lasting longer than maxTimeForClick unscaled seconds is not treated as a tap.
		if((Time.unscaledTime - _time) > maxTimeForClick)
		{
			return;
		}

		if(dragDeactivateClick && _hasDragged)
		{
			return;
		}
		
		if(OnClickReceivers != null)
		{
			for(int index = 0; index < OnClickReceivers.Length; index++)
			{
				OnClickReceivers[index].SendMessage("OnClick", eventData, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{	
		_velocity = 0f;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		_dragging = true;
		_hasDragged = true;
	}

	public void OnDrag(PointerEventData eventData)
	{
		_prevPosition = movementCamera.position;

		OnMovementHandler(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_dragging = false;

		// Release speed in pixels per second, taken from the last frame's delta and signed by its
		// x direction; a delta of (6, -8) over 0.02 s gives 500.
		_velocity = eventData.delta.magnitude / Time.unscaledDeltaTime;

		if(eventData.delta.x < 0)
		{
			_velocity *= -1f;
		}
	}
	
	public virtual void OnMovementHandler(PointerEventData eventData)
	{
		Move(eventData.delta);
	}

	public virtual void Move(Vector2 delta)
	{
		if(movementCamera != null && movementCamera != null)
		{
			Vector3 targetPosition = new Vector3(movementCamera.position.x, movementCamera.position.y, movementCamera.position.z);
			// Dragging right moves the camera left: delta.x 5 with multiplier 2 shifts x by -10
			// before clamping.
			targetPosition.x += -1f * delta.x * movementMultiplier;

			if(targetPosition.x > movementMax.position.x)
			{
				targetPosition.x = movementMax.position.x;
			}
			if(targetPosition.x < movementMin.position.x)
			{
				targetPosition.x = movementMin.position.x;
			}

			movementCamera.position = targetPosition;
		}
	}

	public virtual void Stop()
	{
		_velocity = 0f;
	}

	void LateUpdate()
	{
		float deltaTime = Time.unscaledDeltaTime;
		
		if (!_dragging && _velocity != 0f && useInertia)
		{
			// Exponential decay per second: rate 0.1 leaves 10% of the speed after one second, and
			// anything below 1 snaps to zero.
			_velocity *= Mathf.Pow (decelerationRate, deltaTime);

			if(Mathf.Abs (_velocity) < 1f)
			{
				_velocity = 0f;
			}
			
			if(_velocity != 0f)
			{
				Move (new Vector2 (_velocity * deltaTime, 0f));
			}
		}
	}	
}
