/*
 * Moves the transform from its pose at SetTarget toward a target position over movementTime
 * seconds, optionally turning it to face a look-at point, and raises OnFinishMovement once when
 * done. SetTarget must come before StartMovement, since it captures the start pose and resets the
 * progress.
 */
using System;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	
	public event Action OnFinishMovement;
	
	public float movementTime = 2f;
	public AnimationCurve curve;
	public bool lookAt;
	
	private Vector3 _targetPosition;
	private Vector3 _targetLookAt;
	private Vector3 _startPosition;
	private Quaternion _startRotation;
	
	
	private bool _isMovementActive;

	public bool IsMovementActive {
		get {
			return _isMovementActive;
		}
		set {
			_isMovementActive = value;
		}
	}
	
	private float _time;
	private float _rate;
	private Transform _transform;
	
	void Awake()
	{
		_transform = transform;
		_isMovementActive = false;
	}

	public void SetTarget(Vector3 _targetPosition, Vector3 _targetLookAt)
	{
		_startPosition = _transform.position;
		_startRotation = _transform.rotation;
		
		this._targetPosition = _targetPosition;
		this._targetLookAt = _targetLookAt;
			
		_time = 0;
	}
	
	public void StartMovement()
	{
		IsMovementActive = true;
	}
	
	void Update()
	{	
		// _time is normalized progress: with movementTime 2 and a 0.02 s frame it grows by 0.01
		// per frame, reaching 1 after about 100 frames.
		_rate = 1 / movementTime;

		if(IsMovementActive)
		{	
			_time += Time.deltaTime * _rate;
			
			// Position follows the curve's shape, while the rotation below is lerped with the raw
			// progress.
			_transform.position = Vector3.Lerp(_startPosition, _targetPosition, curve.Evaluate(_time));

			if(lookAt)
			{
				Vector3 relativePos = _targetLookAt - _transform.position;	
				Quaternion rotation = Quaternion.LookRotation (relativePos, Vector3.up);
				
				_transform.rotation = Quaternion.Lerp(_startRotation, rotation, _time);
			}
			
			if(_time >= 1)
			{
				IsMovementActive = false;
				if(OnFinishMovement != null)
				{
					OnFinishMovement();
				}
			}
		}
	}
}
