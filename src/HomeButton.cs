/*
 * Drives the menu button. A click toggles an animated menu open or closed, and other public
 * handlers go home, open the store rating page, show the shop, start the privacy flow behind the
 * age gate, or toggle mute. Opening and closing play an Animator state inside a coroutine that
 * sets the animating flag, so clicks made during an animation are ignored. The current scene and
 * the Animator are looked up once and then cached. The open and close events are raised only
 * through SendOpenMenuEvent and SendCloseMenuEvent, never by OpenMenu or CloseMenu.
 */
using System.Collections;
using CYNORIX.Miscellaneous;
using MKB.GoogleAnalytics;
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;

public class HomeButton : MonoBehaviour
{
	public static readonly string ANIMATION_MENU_CLOSED = "Closed";
	public static readonly string ANIMATION_MENU_DO_IN_DEFAULT = "Touch_doin_default";
	public static readonly string ANIMATION_MENU_DO_OUT_DEFAULT = "Touch_doOut_default";
	public static readonly string ANIMATION_MENU_DO_IN_HOME = "Touch_doIn_Home";
	public static readonly string ANIMATION_MENU_DO_OUT_HOME = "Touch_doOut_Home";

	public delegate void OnMenuOpen();
	public event OnMenuOpen OnMenuOpened;
	public delegate void OnMenuClose();
	public event OnMenuClose OnMenuClosed;

	[RedNull]
	public MuteButtonView muteButton;

	public GameObject[] settingsMenuGameObjects;

	private Button _button;
	private Animator _anim;
	private bool opened;
	private bool animating;

	private MKBScene scene;


	void Start ()
	{
		_button = GetComponent<Button>();
		if (_button != null) {
			// The click is wired to OpenClose only when a Button sits on the same object.
			_button.onClick.AddListener(OpenClose);
		}

		// Makes the mute icon match the audio state at startup.
		SetupMuteButtonView ();
	}

	public void SetSettingsMenuVisible(bool visible)
	{
		if (settingsMenuGameObjects != null)
		{
			for (int i = 0; i < settingsMenuGameObjects.Length; ++i) {
				settingsMenuGameObjects [i].SetActive (visible);
			}
		}
	}

	public void Reset()
	{
		// Clearing both flags means the next click opens the menu even if an animation coroutine
		// was running. The Animator then jumps straight to the closed state on layer 0.
		opened = false;
		animating = false;
		GetAnimator().Play(ANIMATION_MENU_CLOSED, 0);
	}

	public void OpenClose()
	{
		if (opened) {
			CloseMenu();
		} else {
			OpenMenu();
		}
	}

	public void GoHome()
	{
		// The scene is fetched before closing. CloseMenu does nothing while animating, yet GoHome
		// still runs.
		MKBScene mKBScene = GetScene ();
		CloseMenu();
		mKBScene.GoHome();
	}


	public void GoHomeWithOutAnim()
	{
		MKBScene mKBScene = GetScene ();
		if (mKBScene != null) {
			mKBScene.GoHome();
		}
	}

	public void GoRate()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.elvetec.myknitboutique");
		AnalyticsManager.GetInstance ().TrackScreen (AnalyticsScreen.RATE);
	}

	public void GoPrivacy()
	{
		// Stores the privacy action as pending. The age gate popup executes it through
		// PopUpIntermediateFunctions.Run once the gate is passed.
		PopUpIntermediateFunctions.function = PopUpIntermediateFunctions.functionName.PRIVACY;

		SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState (PopUpsDefinitions.POPUP_AGEGATE);
	}

	public void GoShop()
	{
		scene = GetScene ();

		// Without a current scene there is no popup target, so the store is not shown and no shop
		// screen is tracked.
		if (scene == null) {
			return;
		}

		SingletonGameObject<PaymentsManager>.Instance.ShowStorePopUp (scene.scenePopUp);
		AnalyticsManager.GetInstance ().TrackScreen (AnalyticsScreen.SHOP);
	}

	public void AudioManagerMute()
	{
		// Flips the mute state, then refreshes the icon and reports the new state to analytics.
		if (!AudioManager.Instance.isMute)
			AudioManager.Instance.Mute();
		else
			AudioManager.Instance.UnMute();
		
		SetupMuteButtonView ();
		AnalyticsManager.GetInstance ().TrackSoundOption (AudioManager.Instance.isMute);
	}

	public void SetupMuteButtonView()
	{
		if(muteButton != null)
		{
			muteButton.SetupButton (AudioManager.Instance.isMute);
		}
	}

	private void OpenMenu()
	{
		if (animating)
			return;

		Animator anim = GetAnimator();
		if (anim != null) {
			StartCoroutine( _Animate(ANIMATION_MENU_DO_IN_DEFAULT));
		}
		// The flag flips even when there is no Animator, so the next click closes the menu.
		opened = true;
	}

	private void CloseMenu()
	{
		if (animating)
			return;

		Animator anim = GetAnimator();
		if (anim != null) {
			StartCoroutine( _Animate(ANIMATION_MENU_DO_OUT_DEFAULT));
		}
		opened = false;
	}

	IEnumerator _Animate(string status)
	{
		animating = true;
		Animator anim = GetAnimator();
		anim.Play(status, 0);
		// Waiting for the end of the frame gives the Animator time to enter the new state before
		// WhilePlaying checks it.
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine( anim.WhilePlaying(status, 0, 1) );
		animating = false;

	}

	private MKBScene GetScene()
	{
		if (scene == null) {
			// The cast yields null when the current scene is not an MKBScene. A null result is not
			// cached, so the lookup runs again on the next call.
			scene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
		}

		return scene;
	}

	private Animator GetAnimator()
	{
		if(_anim == null)
		{
			_anim = GetComponent<Animator>();
		}
		return _anim;
	}


	public void SendOpenMenuEvent()
	{
		if (OnMenuOpened != null) {
			OnMenuOpened ();
		}
	}


	public void SendCloseMenuEvent()
	{
		if (OnMenuClosed != null) {
			OnMenuClosed ();
		}
	}

}
