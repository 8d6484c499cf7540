/*
 * Home scene that turns a button selection into a scene load. StartLoadSceneProcess, reached from
 * ButtonHomeGoToScene, locks all buttons, stops scroll inertia, flies the camera toward the
 * button's target while facing the button, plays its animation and starts a timer. Update then
 * loads the button's scene once its timeBeforeLoad has passed in unscaled seconds. _isLoadingScene
 * blocks a second selection in the meantime.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class Home : MKBScene {

	[RedNull()]
	public CameraMovement cameraMovement;
	[RedNull()]
	public ColliderScroll scroll;

	private ButtonHomeGoToScene _buttonHomePressed;
	private float _time;
	private string _nextScene;
	private bool _isLoadingScene;
	private bool _subscribed;

	public bool IsCameraMoving{
		get{
			if(cameraMovement != null) {
				return cameraMovement.IsMovementActive;
			}
			// With no CameraMovement this reports the camera as moving, so callers treat it as
			// busy.
			return true;
		}
	}

	public override void Init ()
	{
		base.Init ();
		SingletonGameObject<GameManager>.Instance.showLoading = true;	
	}

	public override void GoHome ()
	{
	}
		
	public override void DeactivateButtons ()
	{
		base.DeactivateButtons ();
		
		ButtonHomeGoToScene[] buttonHomes = FindObjectsOfType<ButtonHomeGoToScene>();
		for(int index = 0; index < buttonHomes.Length; index++)
		{
			buttonHomes[index].SetActive(false);
		}
	}

	public override void ActivateButtons ()
	{
		base.ActivateButtons ();

		ButtonHomeGoToScene[] buttonHomes = FindObjectsOfType<ButtonHomeGoToScene>();
		for(int index = 0; index < buttonHomes.Length; index++)
		{
			buttonHomes[index].SetActive(true);
		}
	}

	protected override void SetupAudioGoHome ()
	{
		AudioManager.Instance.SetGroupVolume(AudioGroupDefs.SFX.ToString(), 0);
		AudioManager.Instance.SetVoicesVolume(0, 1);
		AudioManager.Instance.isVoicesActive = false;

	}

	public void LoadScene(string _s) {
		// Skipped if the GameManager singleton does not exist or a load is already running.
		if(SingletonGameObject<GameManager>.exists && !SingletonGameObject<GameManager>.Instance.isLoading) {
			GUIControl.Instance.DeactivateButtons();
			DeactivateAll();
			SetupAudioGoHome();
			SingletonGameObject<GameManager>.Instance.LoadLevel(_s);
		}
	}

	public void StartLoadSceneProcess(ButtonHomeGoToScene _btnPressed)
	{
		// A null button, or one with no sceneName, leaves everything untouched.
		if(!_isLoadingScene && (_btnPressed != null) && !string.IsNullOrEmpty(_btnPressed.sceneName))
		{
			DeactivateButtons();
			GUIControl.Instance.DeactivateButtons();
			_buttonHomePressed = _btnPressed;
			_nextScene = _btnPressed.sceneName;

			SetCameraMovement(_btnPressed._cameraTarget, _btnPressed.transform);
			_btnPressed.StartAnimation();
			_time = 0f;
			_isLoadingScene = true;
			scroll.Stop();

		}
	}

	void Update()
	{
		if(_isLoadingScene)
		{
			_time += Time.unscaledDeltaTime;
			if(_time >= _buttonHomePressed.timeBeforeLoad)
			{
				LoadScene(_nextScene);
				// Cleared after the load so the request is issued only once.
				_isLoadingScene = false;
			}
		}
	}

	public void SetCameraMovement(Transform targetPosition, Transform targetLookAt)
	{
		if(cameraMovement == null) {
			Debug.LogWarning("[Home.SetCameraMovement] cameraMovement == NULL");
			return;
		}
		
		// A movement already in progress is not restarted, and the handler is only subscribed when
		// a new movement starts.
		if(!cameraMovement.IsMovementActive) 
		{
			cameraMovement.SetTarget(targetPosition.position, targetLookAt.position);
			cameraMovement.StartMovement();
			cameraMovement.OnFinishMovement += OnFinishCameraMovement;
			_subscribed = true;
		}
	}
	
	public void OnFinishCameraMovement()
	{
		// The flag keeps the unsubscribe from running twice, for example once on finish and again
		// in OnDestroy.
		if(_subscribed)
		{
			cameraMovement.OnFinishMovement -= OnFinishCameraMovement;
			_subscribed = false;
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		if(_subscribed)
		{
			OnFinishCameraMovement();
		}
	}
	
}
