/*
 * A clickable 3D object on the home screen that starts loading another scene. ColliderScroll
 * forwards short taps to it as an "OnClick" message. OnClick raycasts from raycastCamera, and when
 * this object is the one hit and the button is active, it hands itself to the current Home scene.
 * Home then reads sceneName, _cameraTarget and timeBeforeLoad, calls StartAnimation, and switches
 * every instance on or off through SetActive.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using com.CYNORIX.GameManagerFramework.Base;

public class ButtonHomeGoToScene : CustomMono {

	[RedNullAttribute]
	public Camera raycastCamera;
	public Transform _cameraTarget;
	[Range(1,1000)]
	public float scrollMultiplier = 1;
	[RedNull]
	public Collider scrollCollider;

	[RedNull][Tooltip("Nombre del estado de la animacion")]
	public string animationName = string.Empty;
	[RedNull]
	public Animator animator;
	[Tooltip("Escena que vamos a cargar")]
	public string sceneName = string.Empty;

	[Tooltip("% de Animacion para cambiar escena")]
	[Range(0, 100)][HideInInspector]
	public float animationPercentage = 90f;
	[Tooltip("Tiempo para comenzar a cargar Scene")]
	[Range(0, 10)]
	public float timeBeforeLoad = 2f;
	
	private Home _scene;
	
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	void Start () {

		if(animator == null){
			Debug.LogWarning ("[ButtonHomeGoToScene] animator == null");
		}
	
	}
	
	public void SetActive(bool active)
	{
		_active = active;
	}
	
	/// <summary>
	/// Only logs; the scene-loading path goes through OnClick instead.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		Debug.Log ("ButtonHomeGoToScene OnPointerClick");
	}
	
	public void OnClick(PointerEventData eventData)
	{
		// The Home scene is looked up once and cached; if the current scene is not a Home, the
		// cast yields null and the click is ignored.
		if(_scene == null) {
			_scene = SingletonGameObject<GameManager>.Instance.currentScene as Home;
		}
		
		if(_scene == null) {
			Debug.LogWarning(string.Format("[BtnHomeGoToScene] _scene == NULL"));
			return;
		}
		
		if(_active)
		{
			// Disabled during the raycast so the scroll collider cannot be the hit in front of
			// this object, then re-enabled afterwards.
			scrollCollider.enabled = false;
			Ray ray = this.raycastCamera.ScreenPointToRay(eventData.position);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast (ray, out hit) && hit.transform == _transform) {
				Debug.Log ("<color=green>[ButtonHomeGoToScene] StartLoadSceneProcess</color>");
				_scene.StartLoadSceneProcess(this);
			}
			scrollCollider.enabled = true;
		}
	}	
		
	
	public void StartAnimation()
	{
		if(animator != null && !string.IsNullOrEmpty(animationName))
		{
			animator.Play(animationName);
		}
	}
	
	void OnDestroy() {
		_scene = null;
	}
}
