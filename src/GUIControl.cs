/*
 * Drives the shared UI layer for each scene, choosing behaviour by the loaded scene name. On scene
 * init it instantiates the matching menu prefab under placeholderMenu, hooks the in-game promo
 * button to the menu's HomeButton open and close events, and then enables either the GUI camera's
 * audio listener or the scene camera's. Other code disables or re-enables UI input through the
 * cached raycasters, forwards popup requests to popupManager, and runs the video loading fade,
 * which ends by raising OnVideoLoadingFinished.
 */
using UnityEngine.EventSystems;
using com.CYNORIX.GameManagerFramework.Base;
using com.RALVETO.Debug;
using UnityEngine;
using UnityEngine.UI;

public class GUIControl : ScenePlugSingleton<GUIControl>
{
    public Camera cam;

    [RedNull]
    public GameObject menuOnHome;

    [RedNull]
    public GameObject menuNotOnHome;

    [RedNull]
    public GameObject menuOnHomeCollection;

	[RedNull]
	public GameObject menuPremium;

	[RedNull]
	public GameObject menuOnHomePremium;

    public Transform placeholderMenu;
    public Transform moreAppsBtn;

    public Transform ingamePromoBtn;
    public ConfigSpecialPromoPopUp specialPromoPopUp;
    
    [RedNull]
    public CanvasFade videoLoading;


    /// <summary>
    /// The menu clone currently under placeholderMenu; it is destroyed when replaced or when the
    /// scene gets no menu.
    /// </summary>
    GameObject _currentMenu;

    /// <summary>
    /// Filled lazily on the first ActivateButtons or DeactivateButtons call; raycasters added under
    /// this object later are not picked up.
    /// </summary>
    BaseRaycaster[] _raycastArray;
    bool _timeScalePause = false;

    [RedNull]
    public HomeButton homeBtn;
    [RedNull]
    public PopUpsManager popupManager;
    //==============================================================================
    protected override void OnGameInit()
    {
        base.OnGameInit();
    }

    //==============================================================================

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (videoLoading != null)
        {
            // Removes the fade handler so a fade that finishes after destruction does not call
            // back into this object.
            videoLoading.OnFadeFinished -= HandleFinishVideoLoading;
        }

    }

    public delegate void OnVideoLoadingFinishedDelegate();

    /// <summary>
    /// Raised by HandleFinishVideoLoading, either after the fade-out or at once when there is no
    /// videoLoading.
    /// </summary>
    public event OnVideoLoadingFinishedDelegate OnVideoLoadingFinished;

    protected override void OnSceneInit(BaseScene scene)
    {
        base.OnSceneInit(scene);

        // The menu is set up before the listeners, and both run on every scene init.
        SetupMainMenu();
        SetupAudioListener();
    }

    //==============================================================================

    void GetRaycasts()
    {
        // Without the includeInactive flag, raycasters on inactive children are left out of the
        // cache.
        _raycastArray = gameObject.GetComponentsInChildren<BaseRaycaster>();
    }

    //==============================================================================

    void SetSceneAudioListener(bool active)
    {
        // Does nothing when no GameManager instance exists.
        if (SingletonGameObject<GameManager>.exists)
        {
            // The cast yields null for scenes that are not MKBScene, and in that case the
            // scene listener is left untouched.
            MKBScene talratroScene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;

            if (talratroScene != null && talratroScene.sceneCamera != null)
            {
                AudioListener sceneListener =
                    talratroScene.sceneCamera.GetComponent<AudioListener>();

                if (sceneListener != null)
                {
                    sceneListener.enabled = active;
                }
            }
        }
    }

    //==============================================================================

    void SetGUIAudioListener(bool active)
    {
        if (cam != null)
        {

            AudioListener menuListener =
                cam.GetComponent<AudioListener>();

            if (menuListener != null)
            {
                menuListener.enabled = active;
            }
        }
    }

    //==============================================================================

    void SetupAudioListener()
    {
        // On the home scene the scene camera's listener is used; everywhere else the GUI camera's
        // is. Each branch enables one listener and disables the other, so the two are not active
        // together.
        if (Application.loadedLevelName == ScenesDefinitions.MENU_HOME)
        {
            SetGUIAudioListener(false);
            SetSceneAudioListener(true);
        }
        else
        {
            SetGUIAudioListener(true);
            SetSceneAudioListener(false);
        }
    }

    //==============================================================================

    void SetupMainMenu()
    {
        GameObject mainMenuToActivate = null;

        // The more-apps button is shown only on the home scene.
        moreAppsBtn.gameObject.SetActive(Application.loadedLevelName == ScenesDefinitions.MENU_HOME);

        ingamePromoBtn.gameObject.SetActive(ShouldShowIngamePromoButton());


        // Splash and title scenes get no menu; the null choice below destroys any menu left from
        // before.
        if (Application.loadedLevelName == ScenesDefinitions.SCENE_SPLASH || Application.loadedLevelName == ScenesDefinitions.SCENE_TITLE)
        {
            mainMenuToActivate = null;
            
            //Launch Special PopUp
            if (Application.loadedLevelName == ScenesDefinitions.SCENE_TITLE)
            {
                // The popup is launched only when it is not already loaded and a config exists. It
                // is delayed 2 seconds through Invoke by method name, so renaming
                // LaunchSpecialPopup breaks the call without a compile error.
                if(!HomeCollectionManager.Instance.IsSpecialPopUpLoaded() && HomeCollectionManager.Instance.GetSpecialPromoPopUp() != null)
                    Invoke("LaunchSpecialPopup", 2);
                
            }
        }
        else
        {
            if (Application.loadedLevelName == ScenesDefinitions.SCENE_HOMECOLLECTION)
            {
                mainMenuToActivate = menuOnHomeCollection;
            }
            else if (Application.loadedLevelName == ScenesDefinitions.MENU_HOME)
            {
                mainMenuToActivate = menuOnHome;
            }
            else
            {
                mainMenuToActivate = menuNotOnHome;
            }
        }

        // No menu wanted: drop the current one, if any.
        if (mainMenuToActivate == null)
        {
            if (_currentMenu != null)
            {
                Destroy(_currentMenu);
                _currentMenu = null;
            }
        }
        else
        {
            if (mainMenuToActivate != _currentMenu)
            {
                // From here on, mainMenuToActivate refers to the new clone, not the prefab.
                mainMenuToActivate = Instantiate(mainMenuToActivate, Vector3.zero, Quaternion.identity);

                if (mainMenuToActivate != null)
                {
                    if (_currentMenu != null)
                    {
                        Destroy(_currentMenu);
                    }

                    _currentMenu = mainMenuToActivate;

                    RectTransform rectTransform = _currentMenu.transform as RectTransform;

                    // Passing false keeps the prefab's local layout relative to the placeholder.
                    // The cast needs the menu root to carry a RectTransform.
                    rectTransform.SetParent(placeholderMenu, false);
                    // homeBtn is replaced by the new menu's HomeButton; the subscriptions below
                    // need one on the menu root.
                    homeBtn = _currentMenu.GetComponent<HomeButton>();

                    if (ShouldShowIngamePromoButton())
                    {
                        // The promo button hides while the home menu is open and reappears when it
                        // closes.
                        homeBtn.OnMenuClosed += OnHomeMenuClosed;
                        homeBtn.OnMenuOpened += OnHomeMenuOpened;
                        
                        IngamePromoButtonPosition position;

                        // HOME on the home scene, ACTIVITY on the activity scenes listed in
                        // ShouldShowIngamePromoButton.
                        if (Application.loadedLevelName == ScenesDefinitions.MENU_HOME)
                        {
                            position = IngamePromoButtonPosition.HOME;
                        }
                        else
                        {
                            position = IngamePromoButtonPosition.ACTIVITY;
                        }

                        ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().SetButtonPosition(position);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only for home and the listed activity scenes when the current config enables the promo.
    /// Because of short-circuiting, HomeCollectionManager is read only when the scene matches.
    /// </summary>
    bool ShouldShowIngamePromoButton()
    {
        return (Application.loadedLevelName == ScenesDefinitions.MENU_HOME ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_AMIGURUMI ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_CROSS_STITCH ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_CUSTOMERS ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_DRESSUP ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_ESCAPARATE ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_KNITTING_NEEDLES ||
        Application.loadedLevelName == ScenesDefinitions.SCENE_SEWING_MACHINE) &&        
        HomeCollectionManager.Instance.currentConfig.ingamePromoActive;
    }

    void LaunchSpecialPopup()
    {
        
        specialPromoPopUp.LoadPopUp();
    }

    /// <summary>
    /// Disables every cached raycaster, so UI under this object stops receiving pointer input until
    /// ActivateButtons.
    /// </summary>
    public void DeactivateButtons()
    {
        Console.Log("GUIControl.DeactivateButtons", COLOR.ORANGE);

        if (_raycastArray == null)
        {
            GetRaycasts();
        }

        for (int i = 0; i < _raycastArray.Length; i++)
        {
            _raycastArray[i].enabled = false;
        }
    }

    /// <summary>
    /// Each popup forwarder logs a warning and does nothing when popupManager is missing;
    /// ArePopupsActive then reports false.
    /// </summary>
    public void PopupManagerGoToState(string _s)
    {
        if (popupManager == null)
        {
            Debug.LogWarning("[GUIControl] PopupManager == NULL");
            return;
        }

        popupManager.ShowPopUpGroup(_s);
    }

    public void PopupManagerCloseCurrentPopup()
    {
        if (popupManager == null)
        {
            Debug.LogWarning("[GUIControl] PopupManager == NULL");
            return;
        }
        popupManager.CloseCurrentPopUp();
    }

    public bool ArePopupsActive()
    {
        if (popupManager == null)
        {
            Debug.LogWarning("[GUIControl] PopupManager == NULL");
            return false;
        }
        return popupManager.ArePopupsActive;
    }

    /// <summary>
    /// Re-enables input and, when the promo image has been downloaded, restarts the promo idle
    /// animation.
    /// </summary>
    public void ActivateButtons()
    {
        Console.Log("GUIControl.ActivateButtons", COLOR.ORANGE);

        if (_raycastArray == null)
        {
            GetRaycasts();
        }

        for (int i = 0; i < _raycastArray.Length; ++i)
        {
            _raycastArray[i].enabled = true;
        }

        if(ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>() != null && ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().imageDowloaded)
            ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().StartIdleAnimation();
    }

    /// <summary>
    /// The button is activated before the lookup because GetComponentInChildren skips inactive
    /// objects by default.
    /// </summary>
    public void SetIngamePromoBtnActive(bool active)
    {
        ingamePromoBtn.gameObject.SetActive(active);

        if(active && ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>() != null && ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().imageDowloaded)
            ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().StartIdleAnimation();
    }

    public void SetSettingsMenuVisible(bool visible)
    {
        if (homeBtn != null)
        {
            homeBtn.SetSettingsMenuVisible(visible);
        }
    }

    /// <summary>
    /// Does nothing when the current menu has no HomeButton.
    /// </summary>
    public void ResetHomeButton()
    {
        if (homeBtn == null)
        {
            return;
        }

        homeBtn.Reset();
    }

    /// <summary>
    /// Casts a physics ray from cam through the screen point; a hit on any 3D collider counts as a
    /// touch, and UI elements without colliders do not.
    /// </summary>
    public bool isTouching(Vector2 screenpos)
    {
        Ray r = cam.ScreenPointToRay(screenpos);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(r, out hit))
        {
            return true;
        }
        return false;
    }

    public void OnHomeMenuOpened()
    {
        ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().HideButton();
    }

    /// <summary>
    /// Shows the button now and starts its idle animation 0.5 seconds later through Invoke by
    /// method name.
    /// </summary>
    public void OnHomeMenuClosed()
    {
        ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().ShowButton();
        Invoke("OnShowButtonAnimationFinished", 0.5f);   
    }

    public void OnShowButtonAnimationFinished()
    {
        ingamePromoBtn.GetComponentInChildren<ConfigIngamePromoButton>().StartIdleAnimation();
    }

    #region VIDEOLOADING
    public void OpenVideoLoading()
    {
        if (videoLoading == null)
            return;

        videoLoading.FadeIn();
    }

    /// <summary>
    /// Subscribes before FadeOut so the finish handler is in place however soon the fade ends.
    /// Without a fader it finishes at once, so listeners still get the event.
    /// </summary>
    public void CloseVideoLoading()
    {
        if (videoLoading == null)
        {
            HandleFinishVideoLoading();
            return;
        }

        videoLoading.OnFadeFinished += HandleFinishVideoLoading;
        videoLoading.FadeOut();
    }

    /// <summary>
    /// Unsubscribes itself, so each CloseVideoLoading raises OnVideoLoadingFinished once and
    /// handlers do not pile up.
    /// </summary>
    public void HandleFinishVideoLoading()
    {
        if (videoLoading != null)
        {
            videoLoading.OnFadeFinished -= HandleFinishVideoLoading;
        }

        if (OnVideoLoadingFinished != null)
        {
            OnVideoLoadingFinished();
        }
    }
    #endregion
}
