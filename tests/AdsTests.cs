/*
 * Tests the game's ads, rewarded video and more-apps and promo code against a stepped host clock
 * and a local test server that serves config JSON and PNG images. Each test serves its JSON
 * through the helpers, then builds components on inactive GameObjects and wires them before
 * activating them. Time then moves with Host.Step, or Host.RunUntil polls a condition up to a time
 * limit. Results are read from recorded side effects: GAdsLibManager.Calls for ad network calls,
 * Host.OpenedUrls for store links, Host.Log, and Host.Exceptions, which most tests require to stay
 * empty. Restart leaves _server untouched.
 */
using System;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
	const string AdsPath = "/ads/adsConfiguration_v2_test.json";
	const string HomeCollectionPath = "/HomeCollection/MKB/homeCollection_v2.json";

	readonly TestServer _server;

	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets its own server, the payments
	/// config served and analytics built before its body runs.
	/// </summary>
	public AdsTests()
	{
		_server = StartServer();
		Serve("/config/payments_config.json", Bundled("paymentsConfig.json"));
		BuildAnalytics();
	}

	// JSON written with ' for ".
	void Serve(string path, string json)
	{
		// Every apostrophe becomes a double quote, so served values cannot contain an apostrophe:
		// {'id':'x'} is served as {"id":"x"}.
		_server.Serve(path, json.Replace('\'', '"'));
	}

	// A served PNG of the given width (and height 2).
	void ServeImage(string path, int width)
	{
		// Only the width varies, so tests tell which image a component loaded by its texture
		// width.
		_server.Serve(path, new Texture2D(width, 2).EncodeToPNG());
	}

	// A new run of the game on the same device.
	static void Restart()
	{
		Host.Reset();
		BuildAnalytics();
	}

	// ---- ads ----

	// The ads manager with the bundled config, the video network and the internet check, started.
	static AdsManager BuildAds()
	{
		AdsConfigAsset config = ScriptableObject.CreateInstance<AdsConfigAsset>();
		config.localConfig = new TextAsset(Bundled("AdsConfig.json"));
		GameObject go = new GameObject("AdsManager");
		// The manager stays inactive until localConfig, sponsorPayManager and internetChecker are
		// set, so it is only activated fully wired.
		go.SetActive(false);
		AdsManager ads = go.AddComponent<AdsManager>();
		ads.localConfig = config;
		ads.sponsorPayManager = go.AddComponent<SponsorPayManager>();
		ads.internetChecker = go.AddComponent<InternetChecker>();
		go.SetActive(true);
		// Activation must register the instance as AdsManager.Instance; the step then gives it one
		// frame before the test goes on.
		Assert.Same(ads, AdsManager.Instance);
		Host.Step();
		return ads;
	}

	// Serves the schedule of the device's A/B group and waits until the manager has read it.
	AdsManager AdsWithServedConfig(string android, int abType = 0)
	{
		PersistenceManager.SaveInt("AB_TYPE", abType);
		// The schedule key follows the group: abType 0 gives 'Android_A', 1 gives 'Android_B', so
		// abType must be 0 or 1. A 'default' entry with timeBetweenAds 8 is served alongside.
		Serve(AdsPath, "{'Android_" + "AB"[abType] + "':" + android + ",'default':{'timeBetweenAds':8}}");
		BuildPayments();
		AdsManager ads = BuildAds();
		// The wait treats 120 as unread: every schedule served in this file sets another value, so
		// the wait ends once the served one is read, and the test fails after 3 s.
		Assert.True(Host.RunUntil(() => ads.currentConfig.timeBetweenAds != 120, 3f));
		return ads;
	}

	int Shown()
	{
		// Each shown interstitial is one ShowCachedInterstitial entry in the recorded calls.
		return GAdsLibManager.Calls.FindAll(c => c == "ShowCachedInterstitial").Count;
	}

	[Fact]
	public void SceneStartShowsTheInterstitialAfterItsWaitAndBannersUntilAdsAreBought()
	{
		AdsManager ads = AdsWithServedConfig("{'adsMode':1,'activateBanners':true,'scenesWithIntersital':['SewingMachine'],'timeBetweenAds':60,'timeBeforeFirstAd':20,'scenesTimeBeforeFirstAd':{'SewingMachine':5}}");
		// The scene start reaches the ads through the scene's Init.
		LoadScene("SewingMachine");
		// activateBanners makes the scene start request bottom banners at once.
		Assert.Contains("StartServingAds:Bottom:Android", GAdsLibManager.Calls);
		// SewingMachine's own wait of 5 s applies instead of timeBeforeFirstAd 20: 48 steps of 0.1
		// s (4.8 s) show nothing, 3 more (5.1 s) show the first ad.
		Host.Step(0.1f, 48);
		Assert.Equal(0, Shown());
		Host.Step(0.1f, 3);
		Assert.Equal(1, Shown());

		// With virtual.adds set as bought, the purchase is awaited until AreAdsPurchased holds,
		// and StopServingAds must be the last ad call.
		IAP.TestSetBought("virtual.adds");
		PaymentsManager.Instance.PurchaseProduct("virtual.adds");
		Assert.True(Host.RunUntil(() => PaymentsManager.Instance.AreAdsPurchased(), 2f));
		Assert.Equal("StopServingAds", GAdsLibManager.Calls[GAdsLibManager.Calls.Count - 1]);
		// Cleared so the reload below is judged on its own calls only: no banner request and no
		// interstitial in 30 s.
		GAdsLibManager.Calls.Clear();
		LoadScene("SewingMachine");
		Host.Step(1f, 30);
		Assert.DoesNotContain("StartServingAds:Bottom:Android", GAdsLibManager.Calls);
		Assert.Equal(0, Shown());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TimerModeShowsAnAdEveryIntervalButNoSoonerThanTheScenesWaitAndNotInOtherScenes()
	{
		AdsManager ads = AdsWithServedConfig("{'adsMode':0,'scenesWithIntersital':['Amigurumi'],'timeBetweenAds':30,'timeBeforeFirstAd':10}");
		LoadScene("Amigurumi");
		// adsMode 0 waits for the 30 s interval, not just timeBeforeFirstAd 10: nothing at 29 s,
		// one ad by 31 s.
		Host.Step(1f, 29);
		Assert.Equal(0, Shown());
		Host.Step(1f, 2);
		Assert.Equal(1, Shown());

		// The reload at 55 s restarts the scene's 10 s wait: the interval since the first ad runs
		// out near 60 s, yet nothing shows by 65 s and the second ad comes by 66 s.
		Host.Step(1f, 24);
		LoadScene("Amigurumi");
		Host.Step(1f, 10);
		Assert.Equal(1, Shown());
		Host.Step(1f, 1);
		Assert.Equal(2, Shown());

		// DressUp is not in scenesWithIntersital, so 40 s there bring no ad.
		LoadScene("DressUp");
		Host.Step(1f, 40);
		Assert.Equal(2, Shown());
	}

	[Fact]
	public void AWinShowsAnInterstitialOnlyIfNoneCameSinceTheSceneStart()
	{
		AdsManager ads = AdsWithServedConfig("{'adsMode':1,'activateBanners':true,'scenesWithIntersital':['Customers'],'timeBetweenAds':60,'timeBeforeFirstAd':5}");
		LoadScene("Customers");
		// With timeBeforeFirstAd 5, the first ad is up after 6 s.
		Host.Step(1f, 6);
		Assert.Equal(1, Shown());

		// A win right after that ad brings none, since one already came after the scene started.
		ads.OnSceneEvent("Customers", 0, true);
		Assert.Equal(1, Shown());
		Host.Step(1f, 60);
		ads.OnSceneEvent("Customers", 2, true);
		Host.Step(1f, 3);
		Assert.Equal(2, Shown());
	}

	[Fact]
	public void AVideoLockedSceneWaitsItsVideoLockTimeAndShowsNoWinAdUntilItsLockManagerGoes()
	{
		// Group B locks Customers with videos (the bundled payments config).
		AdsManager ads = AdsWithServedConfig("{'adsMode':1,'scenesWithIntersital':['Customers'],'timeBetweenAds':60,'timeBeforeFirstAd':5,'timeBeforeFirstAdVideoLock':15}", abType: 1);
		// Adds a lock manager to the loaded scene, started automatically with a default lock
		// config.
		LoadScene("Customers", scene =>
		{
			AppLockManager locks = scene.AddComponent<AppLockManager>();
			locks.autoStart = true;
			locks.defaultLockConfig = new LockConfigItem();
			locks.OnUpdateMainLock = new UnityEvent();
		});
		// timeBeforeFirstAdVideoLock 15 applies instead of timeBeforeFirstAd 5 in this
		// video-locked scene: nothing at 14 s, one ad by 16 s.
		Host.Step(1f, 14);
		Assert.Equal(0, Shown());
		Host.Step(1f, 2);
		Assert.Equal(1, Shown());
		Host.Step(1f, 61);
		// With the lock manager present, a win after the 60 s interval still brings no ad.
		ads.OnSceneEvent("Customers", 0, true);
		Assert.Equal(1, Shown());

		LoadScene("Home");
		Assert.Equal(LockModeEnum.PURCHASE_LOCK, ads.lockMode);
		Assert.Empty(Host.Exceptions);
	}

	// ---- rewarded video ----

	static CanvasFade BuildVideoLoading()
	{
		GUIControl control = Gui();
		CanvasFade fade = Child(control.gameObject, "VideoLoading").AddComponent<CanvasFade>();
		GameObject overlay = Child(fade.gameObject, "Overlay");
		// The overlay starts inactive; the tests read its activeSelf to see whether the loading
		// screen is up.
		overlay.SetActive(false);
		fade.canvasGroup = overlay.AddComponent<CanvasGroup>();
		fade.fadeInTime = fade.fadeOutTime = 0.2f;
		control.videoLoading = fade;
		control.gameObject.SetActive(true);
		Assert.Same(control, GUIControl.Instance);
		return fade;
	}

	[Fact]
	public void PlayVideoWithoutFillOrAnAnswerSaysNotAvailableOnceAndAGivenOnePlaysToTheEndHidingTheNavigationBar()
	{
		BuildPayments();
		AdsManager ads = BuildAds();
		CanvasFade overlay = BuildVideoLoading();
		int notAvailable = 0, completed = 0;
		ads.OnVideoAdsNotAvailable += () => notAvailable++;
		ads.OnVideoAdCompleted += () => completed++;

		// With no fill, the overlay is up after one step, and within 20 steps of 0.1 s (2 s) the
		// manager reports not available once and hides it again.
		ads.PlayVideo();
		Host.Step();
		Assert.True(overlay.canvasGroup.gameObject.activeSelf);
		Host.Step(0.1f, 20);
		Assert.Equal(1, notAvailable);
		Assert.False(overlay.canvasGroup.gameObject.activeSelf);
		Assert.False(ads.GiveRewardWhenVideoNotAvaliable());

		// A given video (its unlock of a video-locked item is the payments tests' part, J25).
		SponsorPayManager.TestSetFill(true);
		// With fill, the video plays to completion within 2 s without another not-available
		// report.
		ads.PlayVideo();
		Host.Step(0.1f, 20);
		Assert.Equal(1, completed);
		Assert.Equal(1, notAvailable);
		Assert.False(overlay.canvasGroup.gameObject.activeSelf);
		Assert.Contains("[Log] [DisableSystemUI stand-in] DisableNavUI", Host.Log);
		Assert.Contains("[Log] [AdsManager] Reload Banners", Host.Log);

		// A network that never answers: the loading gives up after 15 s.
		SponsorPayManager.TestSetFill(false);
		// With the video network component disabled, no answer comes: 28 steps of 0.5 s (14 s)
		// keep the overlay up, and 2 s more (16 s) pass the 15 s limit.
		ads.sponsorPayManager.enabled = false;
		ads.PlayVideo();
		Host.Step(0.5f, 28);
		Assert.Equal(1, notAvailable);
		Assert.True(overlay.canvasGroup.gameObject.activeSelf);
		Host.Step(0.1f, 20);
		Assert.Equal(2, notAvailable);
		Assert.False(overlay.canvasGroup.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// ---- more apps and promos ----

	const string Images = "'imagePath1':'http://img.example/t1/','imagePath2':'http://img.example/t2/','imagePath3':'http://img.example/t3/','imagePath4':'http://img.example/t4/','imagePath5':'http://img.example/t5/',"
		+ "'imagePathPromotions':'http://img.example/promo/','imagePathIngamePromoButton':'http://img.example/button/','imagePathIngamePromoPopUp':'http://img.example/popup/',"
		+ "'imagePathSpecialPromoPopUp':'http://img.example/special/','imagesVersion':'3','promoImageLanguages':['English']";

	static string App(string name, bool special = false)
	{
		// Each app's scheme is 'app.' plus its name, the form BuildHomeCollection registers as
		// installed packages; its store URL and image names follow the name too.
		return "{'image':'" + name + ".png','popUpImage':'" + name + "-popup.png','url':'https://store.example/" + name + "','scheme':'app." + name + "','promotionImage':'','special':" + (special ? "true" : "false") + "}";
	}

	static string Apps(params string[] names)
	{
		return "[" + string.Join(",", Array.ConvertAll(names, n => App(n))) + "]";
	}

	// A config item: normal buttons a..d (3 slots), soft launch e, f (2 slots) for English in the given time zone,
	// in-game promos p (installed) and q, special pop-ups s (installed) and t.
	static string Item(string id, string timeZone)
	{
		// Soft launch also has its own in-game promo r and special pop-up u.
		return "{'id':'" + id + "','template':'BUTTONS3_TEMPLATE1_IPHONE_ANDROID','numberOfButtons':3,'buttons':" + Apps("a", "b", "c", "d")
			+ ",'softLaunchLanguage':'English','softLaunchTimezones':['" + timeZone + "'],'softLaunchTemplate':'BUTTONS2_TEMPLATE1_IPHONE_ANDROID','softLaunchNumberOfButtons':2,'softLaunchButtons':" + Apps("e", "f")
			+ ",'ingamePromoActive':true,'ingamePromoPosition':'ACTIVITY','ingamePromoButtons':" + Apps("p", "q") + ",'softLaunchIngamePromoButtons':" + Apps("r")
			+ ",'specialPromoPopUpActive':true,'specialPromoPopUps':" + Apps("s", "t") + ",'softLaunchSpecialPromoPopUps':" + Apps("u") + "}";
	}

	// A template prefab with the given number of tiles.
	static GameObject Template(string name, int tiles)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<RectTransform>();
		ConfigureHomeCollectionPrefab configure = go.AddComponent<ConfigureHomeCollectionPrefab>();
		// Each tile gets an Image, a disabled Promotion image and a Spin child, and is added to
		// configure.buttons in creation order.
		for (int i = 0; i < tiles; i++)
		{
			GameObject tile = Child(go, "Tile" + i);
			HomeCollectionButton button = tile.AddComponent<HomeCollectionButton>();
			button.type = HomeCollectionButtonType.BUTTON_TYPE_1;
			button.buttonImage = tile.AddComponent<Image>();
			button.promotionImage = Child(tile, "Promotion").AddComponent<Image>();
			button.promotionImage.enabled = false;
			button.spin = Child(tile, "Spin");
			configure.buttons.Add(button);
		}
		return Host.MakePrefab(go);
	}

	// The more-apps manager with the bundled config (as the asset holds it) and templates for 2 and 3 buttons,
	// waiting until the served config's buttons are chosen.
	HomeCollectionManager BuildHomeCollection(string timeZone = "Nowhere/Else", int abType = 0, int slotsB = 4)
	{
		// Installed apps: a and c among the buttons, p among the promos, s among the special
		// pop-ups.
		PersistenceManager.SaveInt("AB_TYPE", abType);
		AndroidJavaObject.TestInstalledPackages.Add("app.a");
		AndroidJavaObject.TestInstalledPackages.Add("app.c");
		AndroidJavaObject.TestInstalledPackages.Add("app.p");
		AndroidJavaObject.TestInstalledPackages.Add("app.s");
		// Only Android_B's numberOfButtons is replaced by slotsB (4 by default); Android_A keeps
		// 3. 'Nowhere/Else' matches no local zone id, so soft launch stays off unless a test
		// passes TimeZoneInfo.Local.Id.
		Serve(HomeCollectionPath, "{'defaultConfigId':'Android_A'," + Images + ",'configList':[" + Item("Android_A", timeZone) + "," + Item("Android_B", timeZone).Replace("'numberOfButtons':3", "'numberOfButtons':" + slotsB) + "]}");

		HomeCollectionConfigAsset config = ScriptableObject.CreateInstance<HomeCollectionConfigAsset>();
		config.localConfig = new TextAsset(Bundled("HomeCollectionConfig.json"));
		config.ImportFromLocalConfig();
		GameObject go = new GameObject("HomeCollectionManager");
		go.SetActive(false);
		HomeCollectionManager manager = go.AddComponent<HomeCollectionManager>();
		manager.localConfig = config;
		manager.Buttons2Prefabs.Add(Template("BUTTONS2_TEMPLATE1_IPHONE_ANDROID", 2));
		manager.Buttons3Prefabs.Add(Template("BUTTONS3_TEMPLATE1_IPHONE_ANDROID", 3));
		go.SetActive(true);
		Assert.Same(manager, HomeCollectionManager.Instance);
		Assert.True(Host.RunUntil(() => manager.GetFinalButtons().Count > 0, 3f));
		return manager;
	}

	static List<string> Schemes(IEnumerable<HCConfigButton> buttons)
	{
		List<string> schemes = new List<string>();
		foreach (HCConfigButton b in buttons) schemes.Add(b.scheme);
		return schemes;
	}

	[Fact]
	public void TheMoreAppsScreenSpawnsTheTemplateWhoseTilesLoadTheirImagesAndOpenTheStore()
	{
		// Widths 5, 6 and 7 mark the images of b, d and a, the three apps the config places in
		// that order.
		ServeImage("/t1/b.png", 5);
		ServeImage("/t1/d.png", 6);
		ServeImage("/t1/a.png", 7);
		BuildHomeCollection();
		GUIControl control = Gui();
		control.gameObject.SetActive(true);
		Assert.Same(control, GUIControl.Instance);
		MoreAppsButton moreApps = null;
		Host.RegisterScene("Home", () =>
		{
			moreApps = new GameObject("Home").AddComponent<MKBScene>().gameObject.AddComponent<MoreAppsButton>();
		});
		Host.RegisterScene("HomeCollection", () =>
		{
			HomeCollection scene = new GameObject("HomeCollection").AddComponent<HomeCollection>();
			scene.prefabParentTransform = new GameObject("Canvas").AddComponent<RectTransform>();
		});
		GameManager.Instance.LoadLevel("Home");
		Assert.True(Host.RunUntil(() => moreApps != null && !GameManager.Instance.isLoading, 2f));
		Assert.True(control.moreAppsBtn.gameObject.activeSelf);

		moreApps.gotoHomeCollection();

		HomeCollectionButton[] tiles = null;
		// Ready when three tiles exist, every tile's image is in and no level is loading.
		Assert.True(Host.RunUntil(() => (tiles = UnityEngine.Object.FindObjectsOfType<HomeCollectionButton>()).Length == 3 && Array.TrueForAll(tiles, t => t.imageDowloaded) && !GameManager.Instance.isLoading, 3f));
		Assert.False(control.moreAppsBtn.gameObject.activeSelf);
		HomeCollection screen = UnityEngine.Object.FindObjectOfType<HomeCollection>();
		Assert.Same(screen.prefabParentTransform, screen.templatePrefab.transform.parent);
		// Tile order follows the chosen buttons: b, d, a.
		Assert.Equal(new[] { 5, 6, 7 }, Array.ConvertAll(tiles, t => t.buttonImage.sprite.texture.width));
		Assert.False(tiles[0].spin.activeSelf);

		// d is not installed, so its tile opens its store URL; a is installed, so its tile opens
		// no URL and the app is launched instead, as the startActivity log shows.
		tiles[1].ButtonPushed();
		Assert.Equal(new[] { "https://store.example/d" }, Host.OpenedUrls);
		tiles[2].ButtonPushed();
		Assert.Single(Host.OpenedUrls);
		Assert.Contains(Host.Log, l => l.Contains("startActivity app.a"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NotInstalledAppsFillTheSlotsFirstAndPromosPreferNotInstalledOrSpecialOnes()
	{
		HomeCollectionManager manager = BuildHomeCollection();
		// b and d are not installed and fill the first slots; installed a takes the third and c is
		// left out. Promo q is chosen over installed p, special t over installed s.
		Assert.Equal(new[] { "app.b", "app.d", "app.a" }, Schemes(manager.GetFinalButtons()));
		Assert.True(manager.GetFinalButtons()[2].installed);
		Assert.Equal("BUTTONS3_TEMPLATE1_IPHONE_ANDROID", manager.GetFinalTemplate().name);
		Assert.Equal("app.q", manager.GetIngamePromoButton().scheme);
		Assert.Equal(IngamePromoButtonPosition.ACTIVITY, manager.GetIngamePromoButton().position);
		Assert.Equal("app.t", manager.GetSpecialPromoPopUp().scheme);
		Assert.Equal("3", manager.GetImagesVersion());
	}

	[Fact]
	public void SlotsLeftOverOnceEveryAppIsPlacedStayEmpty()
	{
		// Android_B with 5 slots gets all four apps, b, d, a, c, and the fifth slot stays empty.
		HomeCollectionManager manager = BuildHomeCollection(abType: 1, slotsB: 5);
		Assert.Equal(new[] { "app.b", "app.d", "app.a", "app.c" }, Schemes(manager.GetFinalButtons()));
		Assert.Equal("app.q", manager.GetIngamePromoButton().scheme);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheABGroupPicksTheConfigAndSoftLaunchNeedsTheLanguageAndTheTimeZone()
	{
		// Group B reads Android_B, whose default 4 slots take all four apps.
		HomeCollectionManager manager = BuildHomeCollection(abType: 1);
		Assert.Equal("Android_B", manager.currentConfig.id);
		Assert.Equal(new[] { "app.b", "app.d", "app.a", "app.c" }, Schemes(manager.GetFinalButtons()));
		Restart();

		// With the local zone id, soft launch applies: e and f in the two-button template, and
		// promo r.
		manager = BuildHomeCollection(TimeZoneInfo.Local.Id);
		Assert.Equal(new[] { "app.e", "app.f" }, Schemes(manager.GetFinalButtons()));
		Assert.Equal("BUTTONS2_TEMPLATE1_IPHONE_ANDROID", manager.GetFinalTemplate().name);
		Assert.Equal("app.r", manager.GetIngamePromoButton().scheme);
		Restart();

		// A Spanish system language turns soft launch off again; the variable is cleared in
		// finally so later tests do not see it.
		Environment.SetEnvironmentVariable("STANDIN_SYSTEM_LANGUAGE", "Spanish");
		try
		{
			manager = BuildHomeCollection(TimeZoneInfo.Local.Id);
			Assert.Equal(new[] { "app.b", "app.d", "app.a" }, Schemes(manager.GetFinalButtons()));
		}
		finally
		{
			Environment.SetEnvironmentVariable("STANDIN_SYSTEM_LANGUAGE", null);
		}
	}

	// The in-game promo button with its pop-up, started.
	static ConfigIngamePromoButton BuildPromo()
	{
		GameObject go = new GameObject("IngamePromo");
		go.SetActive(false);
		go.AddComponent<Animator>();
		ConfigIngamePromoButton promo = go.AddComponent<ConfigIngamePromoButton>();
		promo.buttonImage = go.AddComponent<Image>();
		promo.parentRect = go.AddComponent<RectTransform>();
		GameObject popupObject = Child(go, "PopUp");
		popupObject.SetActive(false);
		promo.popup = popupObject.AddComponent<ConfigIngamePromoPopup>();
		promo.popup.animator = popupObject.AddComponent<Animator>();
		promo.popup.popupButton = Child(popupObject, "Button").AddComponent<PopupPromoButton>();
		promo.popup.popupButton.buttonImage = promo.popup.popupButton.gameObject.AddComponent<Image>();
		go.SetActive(true);
		return promo;
	}

	[Fact]
	public void ThePromoButtonLoadsItsImagesAndATapOpensThePopUpWhoseButtonOpensTheStore()
	{
		// Width 4 marks q's button image and 9 its pop-up image; q is the promo the config picks.
		ServeImage("/button/q.png", 4);
		ServeImage("/popup/q-popup.png", 9);
		BuildHomeCollection();
		ConfigIngamePromoButton promo = BuildPromo();
		GameObject go = promo.gameObject;
		GameObject popupObject = promo.popup.gameObject;

		Assert.True(Host.RunUntil(() => promo.imageDowloaded && promo.popup.popupButton.imageDowloaded, 3f));
		Assert.Equal(4, promo.buttonImage.sprite.texture.width);
		Assert.Equal(9, promo.popup.popupButton.buttonImage.sprite.texture.width);
		Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Show"));

		// A tap only opens the pop-up; the store opens from the pop-up's own button.
		promo.ButtonPushed();
		Assert.True(popupObject.activeSelf);
		Assert.Empty(Host.OpenedUrls);
		promo.popup.popupButton.ButtonPushed();
		Assert.Equal(new[] { "https://store.example/q" }, Host.OpenedUrls);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheNextRunShowsThePromoButtonFromTheImagesSavedByTheLastOne()
	{
		ServeImage("/button/q.png", 4);
		ServeImage("/popup/q-popup.png", 9);
		BuildHomeCollection();
		ConfigIngamePromoButton promo = BuildPromo();
		Assert.True(Host.RunUntil(() => promo.imageDowloaded && promo.popup.popupButton.imageDowloaded, 3f));
		Restart();

		BuildHomeCollection();
		promo = BuildPromo();
		Assert.True(Host.RunUntil(() => promo.imageDowloaded && promo.popup.popupButton.imageDowloaded, 3f));
		Assert.Equal(4, promo.buttonImage.sprite.texture.width);
		Assert.Equal(9, promo.popup.popupButton.buttonImage.sprite.texture.width);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheTitlesSpecialPopUpShowsOnceItsImageLoadsAndATapOpensTheStore()
	{
		// t is the special pop-up the config picks over installed s; width 8 marks its image.
		ServeImage("/special/t.png", 8);
		HomeCollectionManager manager = BuildHomeCollection();
		GameObject go = new GameObject("SpecialPopUp");
		go.SetActive(false);
		ConfigSpecialPromoPopUp popup = go.AddComponent<ConfigSpecialPromoPopUp>();
		popup.animator = go.AddComponent<Animator>();
		popup.popupButton = Child(go, "Button").AddComponent<SpecialPromoButton>();
		popup.popupButton.buttonImage = popup.popupButton.gameObject.AddComponent<Image>();

		// The pop-up object becomes active once its image has loaded.
		popup.LoadPopUp();
		Assert.True(Host.RunUntil(() => go.activeSelf, 3f));
		Assert.True(manager.IsSpecialPopUpLoaded());
		Assert.Equal(8, popup.popupButton.buttonImage.sprite.texture.width);
		Assert.True(popup.animator.GetCurrentAnimatorStateInfo(0).IsName("Show"));

		popup.popupButton.ButtonPushed();
		Assert.Equal(new[] { "https://store.example/t" }, Host.OpenedUrls);
		Assert.Empty(Host.Exceptions);
	}
}
