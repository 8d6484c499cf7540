/*
 * End-to-end tests for the app's screens run against a simulated host: each test builds the
 * persistent GUI and managers, registers factories that build the title, Home and an activity
 * scene on load, then drives loads, clicks, drags, key presses and simulated time, asserting on
 * the resulting scene objects. Shared helpers build the menus, pop-up layers, the age gate and the
 * update notification, and `Load`/`Ready` wait for the GameManager to settle on a scene. Static
 * state such as the saved first-visit flag and the pending pop-up function carries between steps
 * of one test, so the order of saves, registrations and loads matters.
 */
using System;
using System.Linq;
using System.Reflection;
using com.CYNORIX.GameManagerFramework.Base;
using CYNORIX.Miscellaneous;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AppFlowTests : GameTest
{
	readonly TestServer _server;

	/// <summary>
	/// Every test gets a fresh instance, so the static pending-scene and pending-function values
	/// are reset here first; otherwise one test's leftovers could steer the next one's Home or
	/// pop-up handling.
	/// </summary>
	public AppFlowTests()
	{
		PersistenceManager.HOME_LAST_SCENE = null;
		PopUpIntermediateFunctions.function = PopUpIntermediateFunctions.functionName.NONE;
		Host.RegisterResource("Localization", new TextAsset(Bundled("Localization.json")));
		_server = StartServer();
	}

	// ---- the scene's objects ----

	static GameObject MenuPrefab(string name)
	{
		// The object stays inactive while its components are added, so their Awake runs only after
		// the prefab is instantiated into the menu placeholder.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<RectTransform>();
		go.AddComponent<Animator>();
		go.AddComponent<HomeButton>();
		return Host.MakePrefab(go);
	}

	// The persistent managers: audio (as a resource), more-apps config, and the GUI with its menu prefabs and pop-ups.
	static GUIControl BuildGui(params PopUpGroupAsset[] groups)
	{
		// The audio manager must exist before the GUI, because later tests read
		// `AudioManager.Instance` for mute and voice state.
		AudioTests.RegisterAudioManager();

		HomeCollectionConfigAsset config = ScriptableObject.CreateInstance<HomeCollectionConfigAsset>();
		config.localConfig = new TextAsset(Bundled("HomeCollectionConfig.json"));
		config.ImportFromLocalConfig();
		// The manager is activated only after `localConfig` is assigned, so its Awake already sees
		// the imported config and sets `Instance`, which the next line asserts.
		GameObject hc = new GameObject("HomeCollectionManager");
		hc.SetActive(false);
		hc.AddComponent<HomeCollectionManager>().localConfig = config;
		hc.SetActive(true);
		Assert.NotNull(HomeCollectionManager.Instance);

		BuildAnalytics();

		GUIControl gui = Gui(groups);
		GameObject root = gui.gameObject;
		GameObject cam = Child(root, "GUICamera");
		// The GUI camera gets its own listener; the shell test expects it enabled only where no
		// scene camera supplies one.
		gui.cam = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		// Both canvases get raycasters because the button tests assert on every raycaster under
		// the GUI being switched on or off together.
		Child(root, "Canvas").AddComponent<BaseRaycaster>();
		Child(root, "PopUpCanvas").AddComponent<BaseRaycaster>();
		gui.placeholderMenu = Child(root, "MenuPlaceholder").AddComponent<RectTransform>();
		gui.menuOnHome = MenuPrefab("MenuOnHome");
		gui.menuNotOnHome = MenuPrefab("MenuNotOnHome");
		gui.menuOnHomeCollection = MenuPrefab("MenuOnHomeCollection");
		root.SetActive(true);
		// The GameManager finishes starting the empty first level.
		Host.Step();
		return gui;
	}

	/// <summary>
	/// Handles to the Home objects built by `BuildHome`, kept so callers can reach them without
	/// searching the scene.
	/// </summary>
	class Room
	{
		public Camera camera;
		public GameObject scroll;
		public ButtonHomeGoToScene station;
		public AnimatorHelp help;
		public RectTransform content;
	}

	// Home: the room camera (x between -5 and 5), a scroll collider behind one station at the
	// origin that leads to Amigurumi, the help and the scroll content.
	static Room BuildHome()
	{
		// The root stays inactive until every reference is wired, so `Home` and `HomeDynamicSetup`
		// awake with their camera, scroll, help and content already set.
		Room room = new Room();
		GameObject go = new GameObject("Home");
		go.SetActive(false);
		Home home = go.AddComponent<Home>();
		HomeDynamicSetup setup = go.AddComponent<HomeDynamicSetup>();

		GameObject cam = new GameObject("RoomCamera");
		// The camera sits at z = -10 looking along +z, with the station at z = 0 and the scroll
		// collider at z = 5 behind it, so a ray through the screen centre meets the station's unit
		// box before the 100 by 100 scroll plane.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		room.camera = home.sceneCamera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		home.cameraMovement = cam.AddComponent<CameraMovement>();
		// A linear curve from (0,0) to (1,1) makes the camera's progress equal to elapsed fraction
		// of the flight.
		home.cameraMovement.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

		room.scroll = new GameObject("Scroll");
		room.scroll.transform.position = new Vector3(0f, 0f, 5f);
		BoxCollider scrollCollider = room.scroll.AddComponent<BoxCollider>();
		scrollCollider.size = new Vector3(100f, 100f, 1f);
		home.scroll = room.scroll.AddComponent<ColliderScroll>();
		home.scroll.movementCamera = cam.transform;
		home.scroll.movementMin = new GameObject("Min").transform;
		// The limits bound the camera's x to the range -5 to 5; the drag test expects a drag to
		// stop exactly at these values.
		home.scroll.movementMin.position = new Vector3(-5f, 0f, 0f);
		home.scroll.movementMax = new GameObject("Max").transform;
		home.scroll.movementMax.position = new Vector3(5f, 0f, 0f);

		GameObject station = new GameObject("Station");
		station.AddComponent<BoxCollider>();
		room.station = station.AddComponent<ButtonHomeGoToScene>();
		room.station.raycastCamera = room.camera;
		room.station.scrollCollider = scrollCollider;
		room.station.sceneName = ScenesDefinitions.SCENE_AMIGURUMI;
		// The flight target (0, 1, -3) is the position the first test expects the camera to reach
		// before the activity loads.
		room.station._cameraTarget = new GameObject("Target").transform;
		room.station._cameraTarget.position = new Vector3(0f, 1f, -3f);
		// The scroll forwards clicks to this receiver list, which is how a click on the scroll
		// collider reaches the station.
		home.scroll.OnClickReceivers = new[] { station };

		GameObject help = new GameObject("Help");
		help.AddComponent<Animator>();
		room.help = setup.help = help.AddComponent<AnimatorHelp>();
		room.content = setup.scrollContent = new GameObject("Content").AddComponent<RectTransform>();
		// Only Amigurumi has a saved scroll position; returning to Home from it is expected to put
		// the content at (-300, 0).
		setup.scrollPositions = new[] { new HomeDynamicSetup.ScrollPositionConfig { scene = ScenesDefinitions.SCENE_AMIGURUMI, position = new Vector2(-300f, 0f) } };
		go.SetActive(true);
		return room;
	}

	// An activity scene (an MKBScene, as dress-up and knit are) whose camera has a listener.
	static MKBScene BuildActivity(string name)
	{
		// The activity camera carries its own listener so the shell test can check that exactly
		// one listener stays enabled after the GUI decides which one to use.
		MKBScene scene = new GameObject(name).AddComponent<MKBScene>();
		GameObject cam = new GameObject("SceneCamera");
		scene.sceneCamera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		return scene;
	}

	static bool Load(string scene)
	{
		// Loading is asynchronous, so success is judged only by `Ready` below.
		SingletonGameObject<GameManager>.Instance.LoadLevel(scene);
		return Ready(scene);
	}

	static bool Ready(string scene)
	{
		// Both conditions are needed: the level name can change before the GameManager clears
		// `isLoading`. The wait gives up after 5 simulated seconds and returns false.
		return Host.RunUntil(() => Application.loadedLevelName == scene && !SingletonGameObject<GameManager>.Instance.isLoading, 5f);
	}

	static int EnabledListeners()
	{
		// Counts only enabled listeners, so disabled ones left on cameras do not count.
		return UnityEngine.Object.FindObjectsOfType<AudioListener>().Count(l => l.enabled);
	}

	static Vector2 ScreenCentre
	{
		// For a 1024 by 768 screen this gives (512, 384).
		get { return new Vector2(Screen.width / 2f, Screen.height / 2f); }
	}

	void RegisterScenes()
	{
		// Factories run on each load of their scene; tests that need a different Home or activity
		// register again under the same name, replacing these.
		Host.RegisterScene(ScenesDefinitions.SCENE_TITLE, () => new GameObject("Title").AddComponent<AppTitlePage>());
		Host.RegisterScene(ScenesDefinitions.MENU_HOME, () => BuildHome());
		Host.RegisterScene(ScenesDefinitions.SCENE_AMIGURUMI, () => BuildActivity("Amigurumi"));
	}

	// ---- J02 home room ----

	[Fact]
	public void HomeDragScrollsBetweenLimitsAndATappedStationFliesThereMutesAndLoadsIt()
	{
		GUIControl gui = BuildGui();
		// Setting the first-visit flag skips the help animation, which would otherwise block the
		// station.
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		Camera cam = UnityEngine.Object.FindObjectOfType<Home>().sceneCamera;
		GameObject scroll = GameObject.Find("Scroll");

		// Dragging 200 px to the left pushes the camera right past its limit, so it settles on the
		// maximum x of 5.
		Host.Drag(scroll, new Vector2(600f, 384f), new Vector2(400f, 384f));
		Assert.Equal(5f, cam.transform.position.x);
		// An 800 px drag to the right overshoots the other way; the 30 steps of 1/30 s give one
		// simulated second before the camera is checked at the minimum of -5.
		Host.Drag(scroll, new Vector2(100f, 384f), new Vector2(900f, 384f));
		Host.Step(1f / 30f, 30);
		Assert.Equal(-5f, cam.transform.position.x);

		// Recentring the camera puts the station back under the screen centre, so the click below
		// lands on it.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		Vector3 landed = Vector3.zero;
		cam.GetComponent<CameraMovement>().OnFinishMovement += () => landed = cam.transform.position;
		Host.Click(scroll, ScreenCentre);
		// While the camera flies to the station every GUI raycaster is off, so no GUI button can
		// interrupt the transition.
		Assert.All(gui.GetComponentsInChildren<BaseRaycaster>(), r => Assert.False(r.enabled));
		Assert.True(Ready(ScenesDefinitions.SCENE_AMIGURUMI));
		// `landed` is captured by the movement's finish event, showing the camera reached the
		// station's target before the scene load completed.
		Assert.Equal(new Vector3(0f, 1f, -3f), landed);
		Assert.False(AudioManager.Instance.isVoicesActive);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FirstHomeVisitPlaysTheHelpWithInputBlockedAndALaterVisitRestoresTheScroll()
	{
		BuildGui();
		RegisterScenes();
		// The help's animator state is made to last 2 s, so the help is still playing right after
		// Home loads.
		Host.StateLengths["Help"] = 2f;
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		ButtonHomeGoToScene station = UnityEngine.Object.FindObjectOfType<ButtonHomeGoToScene>();
		AnimatorHelp help = UnityEngine.Object.FindObjectOfType<AnimatorHelp>();
		Assert.True(help.IsPlaying());
		Assert.False(station.IsActive);
		// The click during the help must not start a camera flight, checked after half a second
		// below.
		Host.Click(GameObject.Find("Scroll"), ScreenCentre);
		Host.Step(0.1f, 5);
		Assert.False(UnityEngine.Object.FindObjectOfType<CameraMovement>().IsMovementActive);

		Assert.True(Host.RunUntil(() => station.IsActive, 3f));
		Assert.False(help.gameObject.activeSelf);
		// Finishing the help saves the first-visit flag, so later visits skip it.
		Assert.True(PersistenceManager.GetExecBool(PersistenceManager.HOME_FIRST_EXEC));

		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		// This second visit comes from Amigurumi, which is why the content is expected at that
		// scene's saved position (-300, 0).
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		Host.Step();
		Assert.True(UnityEngine.Object.FindObjectOfType<ButtonHomeGoToScene>().IsActive);
		Assert.Equal(new Vector2(-300f, 0f), UnityEngine.Object.FindObjectOfType<HomeDynamicSetup>().scrollContent.anchoredPosition);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AHomeWithoutHelpAndALaterHomeVisitHandBackTheGuiButtons()
	{
		GUIControl gui = BuildGui();
		RegisterScenes();
		// This factory builds the normal Home and then removes its help, so the first visit has
		// nothing to play.
		Host.RegisterScene(ScenesDefinitions.MENU_HOME, () => { BuildHome(); UnityEngine.Object.FindObjectOfType<HomeDynamicSetup>().help = null; });
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		Host.Step();
		Assert.True(UnityEngine.Object.FindObjectOfType<ButtonHomeGoToScene>().IsActive);
		// With no help, the first visit must hand the GUI buttons back at once rather than waiting
		// for an animation.
		Assert.All(gui.GetComponentsInChildren<BaseRaycaster>(), r => Assert.True(r.enabled));

		// Registering again restores the normal Home factory, replacing the help-less one above.
		RegisterScenes();
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		Host.Step();
		Assert.All(gui.GetComponentsInChildren<BaseRaycaster>(), r => Assert.True(r.enabled));
		Assert.Empty(Host.Exceptions);
	}

	// ---- J03 GUI shell ----

	[Fact]
	public void EachSceneGetsItsMenuAndExactlyOneListenerAndButtonsSwitchEveryRaycaster()
	{
		GUIControl gui = BuildGui();
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();

		Assert.True(Load(ScenesDefinitions.SCENE_TITLE));
		// The title gets no menu prefab and no scene listener, so the GUI camera's listener is the
		// one enabled.
		Assert.Equal(0, gui.placeholderMenu.childCount);
		Assert.True(gui.cam.GetComponent<AudioListener>().enabled);
		Assert.Equal(1, EnabledListeners());

		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		Assert.Equal("MenuOnHome(Clone)", gui.placeholderMenu.GetChild(0).name);
		Assert.True(gui.moreAppsBtn.gameObject.activeSelf);
		// Home's room camera has its own listener, so the GUI one is turned off to keep a single
		// enabled listener.
		Assert.False(gui.cam.GetComponent<AudioListener>().enabled);
		Assert.Equal(1, EnabledListeners());

		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		Host.Step();
		// Exactly one child shows that the Home menu was replaced, not stacked, when the activity
		// loaded.
		Assert.Equal(new[] { "MenuNotOnHome(Clone)" }, gui.placeholderMenu.Cast<Transform>().Select(t => t.name));
		Assert.False(gui.moreAppsBtn.gameObject.activeSelf);
		// The activity camera also has a listener, yet the count stays one, so the scene's
		// listener is the one switched off here.
		Assert.True(gui.cam.GetComponent<AudioListener>().enabled);
		Assert.Equal(1, EnabledListeners());
		// `homeBtn` must point at the component of the menu just instantiated, since the settings
		// test drives the menu through it.
		Assert.Same(gui.placeholderMenu.GetChild(0).GetComponent<HomeButton>(), gui.homeBtn);

		gui.DeactivateButtons();
		Assert.All(gui.GetComponentsInChildren<BaseRaycaster>(), r => Assert.False(r.enabled));
		gui.ActivateButtons();
		Assert.All(gui.GetComponentsInChildren<BaseRaycaster>(), r => Assert.True(r.enabled));
		Assert.Empty(Host.Exceptions);
	}

	// ---- J04 settings menu ----

	[Fact]
	public void MenuOpensClosesRatesOpensPrivacyGateShopAndMuteAndGoesHome()
	{
		// One store layer prefab serves all four purchase groups.
		PopUpLayer store = LayerPrefab("Store");
		GUIControl gui = BuildGui(Group(PopUpsDefinitions.POPUP_AGEGATE, false, AgeGateLayer()),
			Group(PopUpsDefinitions.POPUP_PURCHASE_X1, false, store), Group(PopUpsDefinitions.POPUP_PURCHASE_X2, false, store),
			Group(PopUpsDefinitions.POPUP_PURCHASE_X3, false, store), Group(PopUpsDefinitions.POPUP_PURCHASE_X4, false, store));
		// Payments are built so the shop path has a manager to talk to; the object itself is not
		// used further here.
		PaymentsManager payments = BuildPayments();
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		Host.Step();
		((MKBScene)SingletonGameObject<GameManager>.Instance.currentScene).scenePopUp = PurchasePopupDefs.SCENE_AMIGURUMI;
		HomeButton menu = gui.homeBtn;
		Animator anim = menu.GetComponent<Animator>();

		menu.OpenClose();
		// The first call starts the open animation.
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(HomeButton.ANIMATION_MENU_DO_IN_DEFAULT));
		menu.OpenClose(); // dropped while the open animation runs
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(HomeButton.ANIMATION_MENU_DO_IN_DEFAULT));
		// Fifteen steps of 0.1 s let the open animation finish, so the next call is accepted and
		// closes the menu.
		Host.Step(0.1f, 15);
		menu.OpenClose();
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(HomeButton.ANIMATION_MENU_DO_OUT_DEFAULT));

		menu.GoRate();
		// Rating opens exactly one store URL, which also makes it index 0 of the opened list.
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", Assert.Single(Host.OpenedUrls));

		// The privacy page opens once the grown-up types the spelt-out digits, and the gate closes.
		menu.GoPrivacy();
		// The privacy request is stored as a pending function and the age gate opens in front of
		// it.
		Assert.Equal(PopUpIntermediateFunctions.functionName.PRIVACY, PopUpIntermediateFunctions.function);
		Assert.True(Host.RunUntil(() => gui.popupManager.currentGroup != null, 1f));
		Assert.Equal(PopUpsDefinitions.POPUP_AGEGATE, gui.popupManager.currentGroup.id);
		Host.Step();
		AgegateController gate = UnityEngine.Object.FindObjectOfType<AgegateController>();
		// The gate's target digits are private and read by reflection; the spelt-out text must
		// name them, and indexing `Words` requires each digit to be 0 to 8.
		int[] target = Target(gate);
		Assert.Equal(string.Join(", ", target.Select(d => Words[d])), gate.targetText.text);
		foreach (int d in target) gate.AddInputNumber(d);
		gate.CheckInputNumbers();
		// Index 1 because the rate URL opened earlier is at index 0.
		Assert.Equal(AppDefinitions.PRIVACY_URL, Host.OpenedUrls[1]);
		Assert.True(Host.RunUntil(() => gui.popupManager.currentGroup == null, 2f));
		// Passing the gate consumes the pending function, resetting it to NONE.
		Assert.Equal(PopUpIntermediateFunctions.functionName.NONE, PopUpIntermediateFunctions.function);

		menu.GoShop();
		// The shop opens one of the purchase groups; only the shared id prefix is checked.
		Assert.True(Host.RunUntil(() => gui.popupManager.currentGroup != null && gui.popupManager.currentGroup.id.StartsWith("PopUp_Purchase_x"), 3f));

		bool muted = AudioManager.Instance.isMute;
		// Muting toggles: two calls must return to the starting state.
		menu.AudioManagerMute();
		Assert.NotEqual(muted, AudioManager.Instance.isMute);
		menu.AudioManagerMute();
		Assert.Equal(muted, AudioManager.Instance.isMute);

		menu.GoHome();
		Assert.True(Ready(ScenesDefinitions.MENU_HOME));
		Assert.Empty(Host.Exceptions);
	}

	// ---- J05 back key ----

	[Fact]
	public void EscapeQuitsFromTitleAndHomeGoesHomeFromActivitiesAndIsIgnoredOnSplash()
	{
		BuildGui();
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		GameObject back = new GameObject("Back");
		// The back-key controller is kept across loads so it handles Escape in every scene that
		// follows.
		back.AddComponent<GoBackController_Android>();
		UnityEngine.Object.DontDestroyOnLoad(back);
		// An empty factory gives the splash no objects at all.
		Host.RegisterScene(ScenesDefinitions.SCENE_SPLASH, () => { });

		Assert.True(Load(ScenesDefinitions.SCENE_SPLASH));
		Input.HostPressKey(KeyCode.Escape);
		// Half a second with Escape held must neither leave the splash nor request quitting.
		Host.Step(0.1f, 5);
		Input.HostReleaseKey(KeyCode.Escape);
		Assert.Equal(ScenesDefinitions.SCENE_SPLASH, Application.loadedLevelName);
		Assert.False(Host.QuitRequested);

		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		Input.HostPressKey(KeyCode.Escape);
		// From an activity, Escape loads Home; the wait runs while the key is still held.
		Assert.True(Ready(ScenesDefinitions.MENU_HOME));
		Input.HostReleaseKey(KeyCode.Escape);
		Assert.False(Host.QuitRequested);

		// A new press on Home asks the host to quit.
		Input.HostPressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(Host.QuitRequested);
	}

	// ---- J38 pop-ups ----

	[Fact]
	public void TwoGroupsStackKeepingTheSharedLayerAndCloseInOrderWithTheirEvents()
	{
		PopUpLayer bottom = LayerPrefab("Bottom");
		PopUpLayer top = LayerPrefab("Top");
		// Both groups share the bottom layer prefab, and only the second adds the top layer.
		GUIControl gui = BuildGui(Group("first", false, bottom), Group("second", false, bottom, top));
		PopUpsManager popups = gui.popupManager;
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		int opened = 0, closed = 0;
		popups.OnOpenedOk += () => opened++;
		popups.OnAllClosed += () => closed++;

		// The uppercase id still opens group "first", as the count of two openings below shows;
		// the second request is queued behind it.
		gui.PopupManagerGoToState("FIRST");
		gui.PopupManagerGoToState("second");
		Host.Step(0.1f, 3);
		// Shortly after the switch the shared layer is still animating while the second group
		// builds on it.
		PopUpLayer shared = popups.currentGroupPopUps[0];
		Assert.True(shared.anim.isPlaying);
		Assert.True(Host.RunUntil(() => popups.currentGroup != null && popups.currentGroup.id == "second" && popups.state == PopUpsManagerState.IDLE, 3f));
		Assert.Equal(2, popups.currentGroupPopUps.Count);
		// The shared layer keeps its instance instead of being rebuilt, and only the topmost layer
		// stays interactive.
		Assert.Same(shared, popups.currentGroupPopUps[0]);
		Assert.Equal(2, opened);
		Assert.True(popups.currentGroupPopUps[1].interactive);
		Assert.False(shared.interactive);

		// One close of the current group closes everything, firing `OnAllClosed` once and emptying
		// the placeholder.
		gui.PopupManagerCloseCurrentPopup();
		Assert.True(Host.RunUntil(() => popups.currentGroup == null && popups.state == PopUpsManagerState.IDLE, 3f));
		Host.Step();
		Assert.Equal(1, closed);
		Assert.Empty(popups.placeholder.Cast<Transform>());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnExclusiveGroupHidesOtherManagersAndALevelUnloadClosesWhatIsOpen()
	{
		GUIControl gui = BuildGui(Group("solo", true, LayerPrefab("Solo")));
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		PopUpsManager other = null;
		// The activity factory also builds a second pop-up manager in the scene, to observe the
		// exclusive group's effect on it.
		Host.RegisterScene(ScenesDefinitions.SCENE_AMIGURUMI, () => { BuildActivity("Amigurumi"); other = Popups(null); });
		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));

		gui.PopupManagerGoToState("solo");
		Assert.True(Host.RunUntil(() => gui.popupManager.ArePopupsActive && gui.popupManager.state == PopUpsManagerState.IDLE, 3f));
		// The exclusive group hides all of the other manager's layers and makes its main layer
		// non-interactable.
		Assert.True(other.allLayersInactive);
		Assert.False(other.mainLayer.GetComponent<CanvasGroup>().interactable);

		SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_TITLE);
		// After 0.3 s the old scene is still loaded, and the open pop-up is closed as part of the
		// level change.
		Host.Step(0.1f, 3);
		Assert.Equal(ScenesDefinitions.SCENE_AMIGURUMI, Application.loadedLevelName);
		Assert.True(Ready(ScenesDefinitions.SCENE_TITLE));
		Assert.False(gui.popupManager.ArePopupsActive);
		Assert.Empty(gui.popupManager.placeholder.Cast<Transform>());

		// An unknown group id opens nothing.
		gui.PopupManagerGoToState("missing");
		Host.Step();
		Assert.False(gui.popupManager.ArePopupsActive);
	}

	[Fact]
	public void InfoPopUpShowsTheLocalisedMessageOfItsIdAndClosesItself()
	{
		GUIControl gui = BuildGui(
			Group(PopUpsDefinitions.POPUP_INFO, false, LayerPrefab("Info", typeof(popUpInfo))),
			Group(PopUpsDefinitions.POPUP_GENERIC_INFO, false, LayerPrefab("Generic", typeof(PopUpGenericInfoController))));
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));

		// The info pop-up reads its text id from this static before it opens.
		PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.SHOP_ERROR);
		gui.PopupManagerGoToState(PopUpsDefinitions.POPUP_INFO);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<popUpInfo>() != null, 2f));
		Host.Step();
		popUpInfo info = UnityEngine.Object.FindObjectOfType<popUpInfo>();
		// The expected text comes from the bundled localization file for the shop-error id.
		Assert.Equal("The shop is not available right now. Please try again later.", info.mensaje.text);
		// The pop-up is closed only once the manager is idle; this wait's result is not asserted.
		Host.RunUntil(() => gui.popupManager.state == PopUpsManagerState.IDLE, 2f);
		info.closeStore();
		Assert.True(Host.RunUntil(() => !gui.popupManager.ArePopupsActive && UnityEngine.Object.FindObjectOfType<popUpInfo>() == null, 2f));

		// An id with no localized text is shown as the raw id, as the assertion below checks.
		PopupIntermediateData.id = "NO_SUCH_TEXT";
		gui.PopupManagerGoToState(PopUpsDefinitions.POPUP_GENERIC_INFO);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<PopUpGenericInfoController>() != null, 2f));
		Host.Step();
		Assert.Equal("NO_SUCH_TEXT", UnityEngine.Object.FindObjectOfType<PopUpGenericInfoController>().mensaje.text);
		Assert.Empty(Host.Exceptions);
	}

	// ---- J39/J40 notifications and the update pop-up ----

	class TestNotificationPopUp : NotificationPopUpController
	{
		/// <summary>
		/// A no-op content step leaves the pop-up with whatever the prefab already holds.
		/// </summary>
		protected override void ConfigureContent(PopUpConfig config) { }
	}

	static GameObject NotificationPrefab(Type controller)
	{
		GameObject go = new GameObject("NotificationPopUp");
		go.SetActive(false);
		go.AddComponent<Animator>();
		go.AddComponent(controller);
		// Only the update controller needs its background image and text wired, since the update
		// test checks both.
		if (controller == typeof(UpdateNotificationPopUpController))
		{
			UpdateNotificationPopUpController update = go.GetComponent<UpdateNotificationPopUpController>();
			update.backgroundImage = Child(go, "Background").AddComponent<Image>();
			update.text = Child(go, "Text").AddComponent<Text>();
		}
		return Host.MakePrefab(go);
	}

	void ServeConfig(string json)
	{
		// Only the path part of the config URL is served by the test server.
		_server.Serve(new Uri(AppDefinitions.GAME_CONFIG_JSON_URL).AbsolutePath, json);
	}

	// The game-config host's JSON: the update notification on Home after 2 s, once per scene and session.
	const string ConfigJson = @"{""lastIOSBundleVersion"":""9.9.9"",""lastAndroidBundleVersion"":""99"",""notificationsList"":[
		{""notificationId"":""update"",""activeAndroid"":true,""showOncePerSceneAndSession"":true,
		 ""scenesConfig"":[{""sceneName"":""Home"",""time"":2}],
		 ""customParams"":{""parameters"":[{""parameterId"":""image_url"",""parameterValue"":""http://images.example/update.png""},{""parameterId"":""version"",""parameterValue"":""1""}]}}]}";

	/// <summary>
	/// The notification system is built inactive, wired, kept across loads and then activated, so
	/// its managers start with the served config and the prefab already assigned.
	/// </summary>
	UpdateNotificationController BuildNotifications()
	{
		// A 4 by 2 texture is served as the notification image; the update test checks for width 4
		// to see that this image was loaded.
		Texture2D image = new Texture2D(4, 2);
		_server.Serve("/update.png", image.EncodeToPNG());
		ServeConfig(ConfigJson);
		GameObject go = new GameObject("Notifications");
		go.SetActive(false);
		GameConfigManager config = go.AddComponent<GameConfigManager>();
		// An empty local config asset is assigned, so the notification settings come from the
		// served JSON.
		config.localConfig = ScriptableObject.CreateInstance<GameConfigAsset>();
		go.AddComponent<NotificationManager>();
		GameObject update = Child(go, "Update");
		UpdateNotificationController controller = update.AddComponent<UpdateNotificationController>();
		controller.notificationId = "update";
		controller.doInAnimatorState = "DoIn";
		controller.doOutAnimatorState = "DoOut";
		// On Home the pop-up is placed relative to the object named "Menu"; the update test
		// expects it just before Menu among its siblings.
		controller.relevantsGameObjectsNameInScene = new[] { new SceneObjectsNames { sceneName = ScenesDefinitions.MENU_HOME, gameObjectsName = new[] { "Menu" } } };
		controller.prefab = NotificationPrefab(typeof(UpdateNotificationPopUpController));
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.SetActive(true);
		return controller;
	}

	[Fact]
	public void TheUpdatePopUpShowsAfterItsDelayOncePerSceneAndSessionAndOpensTheStore()
	{
		BuildGui();
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		// This Home adds a base layer with Background and Menu children for the update pop-up to
		// sit between.
		Host.RegisterScene(ScenesDefinitions.MENU_HOME, () =>
		{
			BuildHome();
			GameObject layer = Child(null, "BaseLayer");
			Child(layer, "Background");
			Child(layer, "Menu");
		});
		UpdateNotificationController controller = BuildNotifications();
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		// One simulated second is still inside the configured 2 s delay, so no pop-up may exist
		// yet.
		Host.Step(0.5f, 2);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UpdateNotificationPopUpController>());

		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UpdateNotificationPopUpController>() != null, 3f));
		UpdateNotificationPopUpController popUp = UnityEngine.Object.FindObjectOfType<UpdateNotificationPopUpController>();
		// The pop-up lands between Background and Menu, keeping the menu drawn above it.
		Assert.Equal(new[] { "Background", "NotificationPopUp(Clone)", "Menu" }, popUp.transform.parent.Cast<Transform>().Select(t => t.name));
		Assert.True(popUp.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DoIn"));
		Assert.Equal(4, popUp.backgroundImage.sprite.texture.width);
		Assert.Equal("A new version is available!\nUpdate now to get all the new content.", popUp.text.text);
		popUp.OpenDeviceStore();
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", Assert.Single(Host.OpenedUrls));
		popUp.Close();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UpdateNotificationPopUpController>() == null, 2f));

		// Leaving Home deactivates the controller, since it is configured only for Home.
		Assert.True(Load(ScenesDefinitions.SCENE_AMIGURUMI));
		Assert.False(controller.gameObject.activeSelf);
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		// Four seconds back on Home, well past the delay, still show nothing because the
		// notification is shown once per scene and session.
		Host.Step(0.5f, 8);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UpdateNotificationPopUpController>());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheUpdatePopUpStaysAwayWhenTheRunningVersionIsTheLatest()
	{
		BuildGui();
		PersistenceManager.SaveExecBool(PersistenceManager.HOME_FIRST_EXEC, true);
		RegisterScenes();
		BuildNotifications();
		// The advertised Android version drops from 99 to 17, which this test treats as no newer
		// than the running build.
		ServeConfig(ConfigJson.Replace("\"99\"", "\"17\""));
		Assert.True(Load(ScenesDefinitions.MENU_HOME));
		Host.Step(0.5f, 10);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UpdateNotificationPopUpController>());
		Assert.Empty(Host.Exceptions);
	}

	// ---- J41 age gate ----

	static int[] Target(AgegateController gate)
	{
		// Reflection on the private `targetNumbers` field; if the field were renamed, `GetField`
		// would return null and this call would throw.
		return (int[])typeof(AgegateController).GetField("targetNumbers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gate);
	}

	/// <summary>
	/// Nine words, zero to eight, matching the digits the gate's target text spells out.
	/// </summary>
	static readonly string[] Words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight" };

	// The age-gate pop-up: its gate with the three texts, and the pop-up's controller.
	static PopUpLayer AgeGateLayer()
	{
		// The gate and its controller share the layer's GameObject, so finding either component
		// finds the gate.
		PopUpLayer layer = LayerPrefab("AgeGate", typeof(Popup_AgeGate_Controller));
		AgegateController gate = layer.gameObject.AddComponent<AgegateController>();
		gate.instructionText = Child(layer.gameObject, "Instruction").AddComponent<Text>();
		gate.targetText = Child(layer.gameObject, "Target").AddComponent<Text>();
		gate.inputText = Child(layer.gameObject, "Input").AddComponent<Text>();
		return layer;
	}

	[Fact]
	public void AWrongEntryClearsTheInputAndTheThirdRaisesTheError()
	{
		// The gate is instantiated on its own, outside any pop-up manager, to test its counting
		// alone.
		AgegateController gate = UnityEngine.Object.Instantiate(AgeGateLayer().gameObject).GetComponent<AgegateController>();
		Host.Step();
		Assert.Equal("Ask a grown-up. Type these numbers:", gate.instructionText.text);
		int[] target = Target(gate);
		int errors = 0, passes = 0;
		gate.OnAgegateError += () => errors++;
		gate.OnAgegatePass += () => passes++;

		// Each attempt enters the right digits plus an extra zero, so every check fails. The first
		// two failures clear the input; the third keeps it, so for target 3, 1, 4 the input reads
		// "3140", and only this third failure raises the error event once.
		for (int attempt = 1; attempt <= 3; attempt++)
		{
			foreach (int d in target) gate.AddInputNumber(d);
			gate.AddInputNumber(0); // one digit too many
			gate.CheckInputNumbers();
			Assert.Equal(attempt < 3 ? "" : string.Concat(target) + "0", gate.inputText.text);
		}
		Assert.Equal(1, errors);
		Assert.Equal(0, passes);
	}
}
