/*
 * Checks the payments manager end to end against a local config server. Each test sets what the
 * server answers, builds the managers with Managers, and waits for a config update through
 * ConfigUpdated. It then buys, restores or opens pop-ups and asserts ownership and pop-up results.
 * A product is paid only after IAP.TestSetBought marks it, so that call must come before any
 * purchase meant to succeed. Outcomes are read from the static PopupIntermediateData.id, which the
 * constructor and Purchase clear so each wait starts from null; AB_TYPE, saved before Managers,
 * picks purchase or video locks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Catalogue, store pop-up, purchase, restore, item and scene locks, shop button and test bench,
/// against the billing stand-in and a local config server.
/// </summary>
public class PaymentsTests : GameTest
{
	/// <summary>
	/// Product ids used throughout: buying DRESSUP makes GIRLS and ROPA owned, and owning every
	/// child of ALL makes ALL and "no ads" owned, as the hierarchy test shows.
	/// </summary>
	static readonly string ALL = PurchaseUtils.GetPurchaseId(PurchaseDefs.SUPER_ALL), DRESSUP = PurchaseUtils.GetPurchaseId(PurchaseDefs.SCENE_DRESSUP);
	static readonly string COSER = PurchaseUtils.GetPurchaseId(PurchaseDefs.SCENE_SEWING_MACHINE), GIRLS = PurchaseUtils.GetPurchaseId(PurchaseDefs.DRESSUP_GIRLS);
	static readonly string ROPA = PurchaseUtils.GetPurchaseId(PurchaseDefs.DRESSUP_WARDROBES), ESCAPARATE = PurchaseUtils.GetPurchaseId(PurchaseDefs.SCENE_ESCAPARATE);

	/// <summary>
	/// Read once for the class; tests derive altered configs from it with string Replace, which
	/// returns the text unchanged when the exact substring is absent, so a reformatted bundled file
	/// makes those tests fail on the value they expect.
	/// </summary>
	static readonly string BundledConfig = Bundled("paymentsConfig.json");

	/// <summary>
	/// Answers for the config URL's path; a value set after Managers only affects the next
	/// download, which is why the broken-config test calls UpdateConfig after setting it.
	/// </summary>
	readonly TestServer server;
	// What the server answers for the payments config; empty is a 404.
	string served { set { server.Serve(new Uri(AppDefinitions.PAYMENTS_JSON_URL).AbsolutePath, value == string.Empty ? null : Encoding.UTF8.GetBytes(value)); } }
	/// <summary>
	/// Reset to null by ConfigUpdated and set by the OnUpdateConfigFinished handler; a successful
	/// update writes ERROR_UPDATING_NONE, which is non-null, so success also ends the wait.
	/// </summary>
	string lastConfigError;
	/// <summary>
	/// Set by Managers; tests read currentGroupPopUps[0] to get the open store layer and compare it
	/// before and after a throttled request.
	/// </summary>
	PopUpsManager popups;

	public PaymentsTests()
	{
		// The id is static and outlives a test, so it is cleared before anything waits on it.
		PopupIntermediateData.id = null;
		server = StartServer();
		served = BundledConfig;
		// The server root answers too, so a request to its base path gets a reply.
		server.Serve("/", "online");
		// AB_TYPE 0 gives purchase locks; the video test saves 1 before Managers to get
		// VIDEO_LOCK.
		PersistenceManager.SaveInt("AB_TYPE", 0);
	}

	// The managers the way the Splash scene holds them: the GUI with the store pop-ups (one layer
	// for the four sizes) and the info pop-ups, whose pop-ups open once the GameManager has started
	// a level; then payments with its bundled config, and ads.
	PaymentsManager Managers()
	{
		// One layer prefab serves all four purchase group sizes; which size opened is read back
		// through Opened().
		PopUpLayer store = LayerPrefab("Store");
		GUIControl gui = Gui(Group(PopUpsDefinitions.POPUP_PURCHASE_X1, false, store), Group(PopUpsDefinitions.POPUP_PURCHASE_X2, false, store),
			Group(PopUpsDefinitions.POPUP_PURCHASE_X3, false, store), Group(PopUpsDefinitions.POPUP_PURCHASE_X4, false, store),
			Group(PopUpsDefinitions.POPUP_INFO, false, LayerPrefab("Info")), Group(PopUpsDefinitions.POPUP_GENERIC_INFO, false, LayerPrefab("GenericInfo")));
		popups = gui.popupManager;
		gui.gameObject.SetActive(true);
		LoadScene("Level");

		// The new manager holds the bundled config at once (the first test reads 300 from it
		// before any update ends); the server's answer replaces it later.
		PaymentsManager payments = BuildPayments();
		// Subscribed before any stepping, so the end of the first download reaches
		// lastConfigError.
		payments.OnUpdateConfigFinished += error => lastConfigError = error;

		// The ads manager gets its bundled config, video manager and internet checker right after
		// it is added.
		AdsManager ads = new GameObject("AdsManager").AddComponent<AdsManager>();
		ads.localConfig = ScriptableObject.CreateInstance<AdsConfigAsset>();
		ads.localConfig.localConfig = new TextAsset(Bundled("AdsConfig.json"));
		ads.sponsorPayManager = ads.gameObject.AddComponent<SponsorPayManager>();
		ads.internetChecker = ads.gameObject.AddComponent<InternetChecker>();

		BuildAnalytics();
		// These check that the singletons handed out are the objects just built.
		Assert.Same(gui, GUIControl.Instance);
		Assert.Same(ads, AdsManager.Instance);
		return payments;
	}

	/// <summary>
	/// Clears lastConfigError first and steps until an update ends or the time runs out, returning
	/// false on timeout; an update that ended before the call is not seen, so call it right after
	/// the action that starts one: Managers, ShowStorePopUp, UpdateConfig or a tap on a lock.
	/// </summary>
	bool ConfigUpdated(float seconds = 3f)
	{
		lastConfigError = null;
		return Host.RunUntil(() => lastConfigError != null, seconds);
	}

	// Buys through the store pop-up's manager and waits for the info pop-up it ends with.
	void Purchase(PaymentsManager payments, string id)
	{
		// Cleared so the wait below sees only this purchase's result, PURCHASE_OK or
		// PURCHASE_ERROR; a purchase that gives no pop-up within one second fails the assert.
		PopupIntermediateData.id = null;
		payments.paymentPopUpManager.Purchase(id);
		Assert.True(Host.RunUntil(() => PopupIntermediateData.id != null, 1f));
	}

	[Fact]
	public void CatalogueLoadsTheBundledConfigThenTheServersAndNothingIsOwned()
	{
		// Trace: the bundled value is 300 and the served one 45; the manager reports 300 before
		// the update and 45 after it, so the download overrides the bundle.
		served = BundledConfig.Replace("\"backgroundTimeForResetVideo\": 300", "\"backgroundTimeForResetVideo\": 45");
		PaymentsManager payments = Managers();
		Assert.Equal(300, payments.GetBackgroundTimeForResetVideo());

		Assert.True(ConfigUpdated());
		Assert.Equal(PaymentsManager.ERROR_UPDATING_NONE, lastConfigError);
		Assert.Equal(45, payments.GetBackgroundTimeForResetVideo());
		// The catalogue has ten products, and the bundle is priced 0.99 in it.
		Assert.Equal(10, payments.GetProductsDict().Count);
		Assert.Equal("0.99", payments.GetProduct(ALL).price);
		// On a fresh start every configured payment is unowned.
		foreach (string id in payments.GetPaymentsConfigDict().Keys)
		{
			Assert.False(payments.IsPaymentPurchased(id), id);
		}
		Assert.False(payments.AreAdsPurchased());
		// The shop window scene's lock covers the full screen by default.
		Assert.Equal(LockTargetModeEnum.FULLSCREEN, payments.GetLockConfigItemForScene("Escaparate").lockTargetMode);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ABoughtParentOwnsItsChildrenAndAllChildrenOwnTheParent()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		// Marked bought first; without it the purchase fails, as the unpaid-purchase test shows.
		IAP.TestSetBought(DRESSUP);
		Purchase(payments, DRESSUP);
		// Owning the parent makes both children owned, but one scene is not enough to own ALL.
		Assert.True(payments.IsPaymentPurchased(GIRLS) && payments.IsPaymentPurchased(ROPA));
		Assert.False(payments.IsPaymentPurchased(ALL));

		// The other six scenes, restored from the store, make the bundle and "no ads" owned.
		foreach (string id in payments.GetAllChildPaymentIds(ALL))
		{
			IAP.TestSetBought(id);
		}
		// Restoring reports each child marked bought; three frames let the results land, after
		// which owning every child of ALL makes ALL, "no ads" and every payment owned.
		payments.RestorePurchases();
		Host.Step(1f / 30f, 3);
		Assert.True(payments.IsPaymentPurchased(ALL));
		Assert.True(payments.AreAdsPurchased());
		Assert.True(payments.AreAllPaymentsPurchased());
	}

	[Fact]
	public void AFailedDownloadKeepsTheBundledCatalogueAndABrokenOneEndsWithTheDatabaseError()
	{
		// An empty answer is a 404: the update still ends with no error and the ten bundled
		// products stay.
		served = string.Empty;
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		Assert.Equal(PaymentsManager.ERROR_UPDATING_NONE, lastConfigError);
		Assert.Equal(10, payments.GetProductsDict().Count);

		// "{}" is valid JSON with no catalogue, so the update ends with ERROR_UPDATING_DATABASE
		// and both dictionaries are emptied instead of kept.
		served = "{}";
		payments.UpdateConfig();
		Assert.True(ConfigUpdated());
		Assert.Equal(PaymentsManager.ERROR_UPDATING_DATABASE, lastConfigError);
		Assert.Empty(payments.GetPaymentsConfigDict());
		Assert.Empty(payments.GetProductsDict());
	}

	[Fact]
	public void TheStorePopUpOffersAtMostFourUnownedProductsAndIsThrottled()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		// Asking for the store pop-up starts a config update, and the pop-up opens once it ends,
		// hence the wait.
		payments.ShowStorePopUp(PurchasePopupDefs.SCENE_HOME);
		Assert.True(ConfigUpdated());
		Assert.Equal(PopUpsDefinitions.POPUP_PURCHASE_X4, Opened());
		// Kept to show below that the throttled request opens no new layer.
		PopUpLayer storeLayer = popups.currentGroupPopUps[0];
		// With nothing owned, the home pop-up offers these four products in this order, so the
		// four-slot group opens.
		Assert.Equal(new[] { ALL, DRESSUP, COSER, PurchaseUtils.GetPurchaseId(PurchaseDefs.SCENE_CROSS_STITCH) }, payments.paymentPopUpManager.GetCurrentProductList().ConvertAll(p => p.id));

		// Within two seconds of the last one a pop-up is not shown again.
		payments.ShowStorePopUp(PurchasePopupDefs.SCENE_DRESSUP);
		// Ten frames of 1/30 s make about 0.33 s, well inside the two seconds, so the open layer
		// stays the same object.
		Host.Step(1f / 30f, 10);
		Assert.Equal(PopUpsDefinitions.POPUP_PURCHASE_X4, Opened());
		Assert.Same(storeLayer, popups.currentGroupPopUps[0]);

		IAP.TestSetBought(DRESSUP);
		Purchase(payments, DRESSUP);
		// Two seconds pass, ending the throttle window before the next request.
		Host.Step(1f, 2);
		payments.ShowStorePopUp(PurchasePopupDefs.SCENE_DRESSUP);
		Assert.True(ConfigUpdated());
		// With DRESSUP owned, the dress-up pop-up offers only ALL, so the one-slot group opens.
		Assert.Equal(PopUpsDefinitions.POPUP_PURCHASE_X1, Opened());
		Assert.Equal(ALL, payments.paymentPopUpManager.GetCurrentProductList()[0].id);
	}

	[Fact]
	public void AConfigWithoutImagesStillOffersItsProductsWithImagesInTheDefaultLanguage()
	{
		// The regex drops the whole imagesConfig object with its trailing comma, which works while
		// that object holds no nested braces.
		served = Regex.Replace(BundledConfig, "\"imagesConfig\": {[^}]*},", "");
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		payments.ShowStorePopUp(PurchasePopupDefs.SCENE_HOME);
		Assert.True(ConfigUpdated());
		Assert.Equal(PopUpsDefinitions.POPUP_PURCHASE_X4, Opened());
		// Without image settings the path falls back to the English folder and the product id,
		// e.g. "English/" + ALL + ".png".
		Assert.Equal("English/" + ALL + ".png", payments.paymentPopUpManager.GetCurrentProductList()[0].imagePath);
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAPaidOneIsSavedAndAPurchaseInFlightRefusesOthers()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		// The counters are hooked before the unpaid purchase below, so that purchase counts as a
		// failure.
		int completed = 0, failed = 0;
		payments.OnTransactionCompleted += () => completed++;
		payments.OnTransactionFailed += () => failed++;

		// Nothing is marked bought, so the store refuses and the info pop-up shows PURCHASE_ERROR.
		Purchase(payments, COSER);
		Assert.Equal(InfoLocalizationDefs.PURCHASE_ERROR, PopupIntermediateData.id);
		Assert.False(payments.IsPaymentPurchased(COSER));

		IAP.TestSetBought(COSER);
		IAP.TestSetBought(ESCAPARATE);
		// COSER is still in flight when ESCAPARATE is asked for twice; both requests are refused
		// although ESCAPARATE is marked bought.
		payments.PurchaseProduct(COSER);
		payments.PurchaseProduct(ESCAPARATE);
		payments.PurchaseProduct(ESCAPARATE);
		Host.Step(1f / 30f, 3);
		// Trace: one completion (COSER) and three failures: one from the unpaid purchase above and
		// two from the refused ESCAPARATE requests.
		Assert.Equal(new[] { 1, 3 }, new[] { completed, failed });
		Assert.True(payments.IsPaymentPurchased(COSER));
		Assert.False(payments.IsPaymentPurchased(ESCAPARATE));
		// A completed purchase is saved as a bool under its product id.
		Assert.True(PersistenceManager.GetBool(COSER));

		// Once nothing is in flight, the same product goes through, bringing completions to two.
		Purchase(payments, ESCAPARATE);
		Assert.Equal(InfoLocalizationDefs.PURCHASE_OK, PopupIntermediateData.id);
		Assert.Equal(2, completed);
	}

	[Fact]
	public void RestoreWithNothingBoughtFailsAfterItsTimeoutAndARestoredProductIsOwned()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		// With nothing to restore, no result comes within 9.5 s and one comes within the next
		// second, so the restore timeout lies between 9.5 and 10.5 s and ends in RESTORE_ERROR.
		payments.paymentPopUpManager.RestorePurchase();
		Assert.False(Host.RunUntil(() => PopupIntermediateData.id != null, 9.5f));
		Assert.True(Host.RunUntil(() => PopupIntermediateData.id != null, 1f));
		Assert.Equal(InfoLocalizationDefs.RESTORE_ERROR, PopupIntermediateData.id);

		IAP.TestSetBought(COSER);
		// Cleared by hand because the Purchase helper, which clears it, is not used here.
		PopupIntermediateData.id = null;
		payments.paymentPopUpManager.RestorePurchase();
		// A restore that finds a bought product answers within a second and makes it owned.
		Assert.True(Host.RunUntil(() => PopupIntermediateData.id != null, 1f));
		Assert.Equal(InfoLocalizationDefs.RESTORE_OK, PopupIntermediateData.id);
		Assert.True(payments.IsPaymentPurchased(COSER));
	}

	// A scene with its lock manager, as the activity scenes hold it; the shop window's has a
	// full-screen purchase overlay as its main lock.
	AppLockManager LockScene(string scene, PurchaseDefs scenePurchase, bool mainLock = false)
	{
		// Filled in by the scene builder, which runs when the level loads, so the method returns
		// null if the scene never loads.
		AppLockManager manager = null;
		Host.RegisterScene(scene, () =>
		{
			manager = new GameObject("Locks").AddComponent<AppLockManager>();
			// Started with the scene; the expiry test calls Initialize again to re-evaluate after
			// changing the first-run date.
			manager.autoStart = true;
			manager.currentLockConfig = new LockConfigItem();
			manager.defaultLockConfig = new LockConfigItem();
			manager.OnUpdateMainLock = new UnityEvent();
			manager.scenePurchaseId = scenePurchase;
			// Every scene built here asks for the shop window's store pop-up, whatever its
			// purchase.
			manager.scenePurchasePopupId = PurchasePopupDefs.SCENE_ESCAPARATE;
			if (mainLock)
			{
				// Made inactive and turned into a prefab for the main lock; the free-sessions test
				// counts its instances.
				GameObject overlay = new GameObject("LockPurchase");
				overlay.SetActive(false);
				overlay.AddComponent<Button>();
				overlay.AddComponent<LockScenePurchaseMode>();
				LockControllerScene controller = new GameObject("MainLock").AddComponent<LockControllerScene>();
				controller.lockPurchasePrefab = Host.MakePrefab(overlay).GetComponent<LockScenePurchaseMode>();
				controller.lockScenePlaceholder = new GameObject("Placeholder").transform;
				controller.lockManager = manager;
				controller.unlockId = scenePurchase;
				manager.mainLock = controller;
			}
		});
		// Two frames let the builder run and the lock manager start before the test reads it.
		Application.LoadLevel(scene);
		Host.Step(1f / 30f, 2);
		return manager;
	}

	// A tool in the scroll with its lock overlay.
	LockControllerActionObject LockedTool(PurchaseDefs purchase, PurchasePopupDefs popup, string id = "tool")
	{
		// The tool's config names the purchase that unlocks it and the store pop-up its lock asks
		// for.
		ToolConfigStatic data = ScriptableObject.CreateInstance<ToolConfigStatic>();
		data.id = id;
		data.purchaseId = purchase;
		data.purchasePopupId = popup;
		GameObject tool = new GameObject("Tool");
		ActionObject actionObject = tool.AddComponent<ActionObject>();
		actionObject.data = data;
		LockControllerActionObject controller = tool.AddComponent<LockControllerActionObject>();
		controller.actionObject = actionObject;
		GameObject overlay = new GameObject("Lock");
		overlay.transform.SetParent(tool.transform);
		overlay.AddComponent<Image>();
		overlay.AddComponent<Button>();
		// The overlay's Image goes to the lock too; tests read the overlay's active flag to tell
		// locked from unlocked.
		controller.lockBase = overlay.AddComponent<LockUIButton>();
		controller.lockBase.image = overlay.GetComponent<Image>();
		// One frame runs the new components' start-up before the scroll message reaches them.
		Host.Step();
		// The scroll message makes the controller check its lock, and the next frame applies it;
		// DontRequireReceiver avoids an error if nothing handles it.
		tool.SendMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
		Host.Step();
		return controller;
	}

	[Fact]
	public void ALockedToolOpensTheStoreAndUnlocksWhenBought()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		AppLockManager locks = LockScene("SewingMachine", PurchaseDefs.SCENE_SEWING_MACHINE);
		LockControllerActionObject tool = LockedTool(PurchaseDefs.SCENE_SEWING_MACHINE, PurchasePopupDefs.SCENE_SEWING_MACHINE);
		// Locked means the action object is disabled and the overlay shown.
		Assert.True(tool.isLocked);
		Assert.False(tool.actionObject.enabled);
		Assert.True(tool.lockBase.gameObject.activeSelf);

		// Tapping the overlay asks for the store, which opens the two-slot group after a config
		// update.
		Host.Click(tool.lockBase.gameObject);
		Assert.True(ConfigUpdated());
		Assert.Equal(PopUpsDefinitions.POPUP_PURCHASE_X2, Opened());

		IAP.TestSetBought(COSER);
		// Buying unlocks the tool in place; no new scroll update is needed.
		Purchase(payments, COSER);
		Assert.True(tool.actionObject.enabled);
		Assert.False(tool.lockBase.gameObject.activeSelf);
	}

	[Fact]
	public void InVideoModeATapPlaysAVideoAndWithoutOneShowsTheVideoErrorUnlessTheConfigRewardsAnyway()
	{
		// Saved before Managers so the lock managers read video mode.
		PersistenceManager.SaveInt("AB_TYPE", 1);
		Managers();
		Assert.True(ConfigUpdated());
		AppLockManager locks = LockScene("SewingMachine", PurchaseDefs.SCENE_SEWING_MACHINE);
		Assert.Equal(LockModeEnum.VIDEO_LOCK, locks.LockMode);
		LockControllerActionObject tool = LockedTool(PurchaseDefs.SCENE_SEWING_MACHINE, PurchasePopupDefs.SCENE_SEWING_MACHINE);

		// With no video to show, the tap ends in VIDEO_ERROR on the generic info pop-up and the
		// tool stays locked.
		Host.Click(tool.lockBase.gameObject);
		Assert.True(Host.RunUntil(() => PopupIntermediateData.id != null, 5f));
		Assert.Equal(InfoLocalizationDefs.VIDEO_ERROR, PopupIntermediateData.id);
		Assert.Equal(PopUpsDefinitions.POPUP_GENERIC_INFO, Opened());
		Assert.True(tool.isLocked);

		// Once a video is available, a tap plays it and the reward unlocks the tool within five
		// seconds.
		SponsorPayManager.TestSetFill(true);
		Host.Click(tool.lockBase.gameObject);
		Assert.True(Host.RunUntil(() => !tool.lockBase.gameObject.activeSelf, 5f));
		Assert.True(tool.actionObject.enabled);

		// With no video, a config that rewards anyway unlocks the next tool too.
		SponsorPayManager.TestSetFill(false);
		// Changed on the config already loaded, so no download is needed.
		AdsManager.Instance.currentConfig.rewardAfterVideoNotAvailable = true;
		LockControllerActionObject other = LockedTool(PurchaseDefs.SCENE_SEWING_MACHINE, PurchasePopupDefs.SCENE_SEWING_MACHINE, "other");
		// A second tool is locked although the first was unlocked, so a reward unlocks only the
		// tool that was tapped.
		Assert.True(other.isLocked);
		Host.Click(other.lockBase.gameObject);
		Assert.True(Host.RunUntil(() => !other.lockBase.gameObject.activeSelf, 5f));
		// No store pop-up was asked for: the video error is still the one open.
		Assert.Equal(PopUpsDefinitions.POPUP_GENERIC_INFO, Opened());
	}

	[Fact]
	public void FreeSessionsAreCountedThenTheSceneLocksAfterItsTriggerTime()
	{
		// Trace: trigger time 60 s becomes 5 s and free sessions 0 become 1; on each visit the
		// scene is unlocked at 4 s, and at 6 s it is locked only on the second visit, the first
		// being free.
		served = BundledConfig.Replace("\"lockTargetTriggerTime\": 60, \"freeSessions\": 0", "\"lockTargetTriggerTime\": 5, \"freeSessions\": 1");
		Managers();
		Assert.True(ConfigUpdated());
		for (int visit = 1; visit <= 2; visit++)
		{
			AppLockManager locks = LockScene("Escaparate", PurchaseDefs.SCENE_ESCAPARATE, true);
			// Each load of the scene reads a session count of one here.
			Assert.Equal(1, VideoSessionDataController.GetUserVideoSessionCount("Escaparate"));
			Host.Step(1f, 4);
			Assert.False(locks.isMainLockLocked);
			Host.Step(1f, 2);
			Assert.Equal(visit == 2, locks.isMainLockLocked);
		}
		// Only one purchase overlay exists after both visits, and the lock asked for the store,
		// which opens the two-slot group after an update.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<LockScenePurchaseMode>());
		Assert.True(ConfigUpdated());
		Assert.Equal(PopUpsDefinitions.POPUP_PURCHASE_X2, Opened());
	}

	[Fact]
	public void AfterTheExpiryHoursAPurchaseLockBecomesAVideoLockAndAnOwnedSceneKeepsOnlyItemLocks()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		// 47 hours since first run keeps the purchase lock; 49 hours turns it into a full-screen
		// video lock, so the expiry lies between the two.
		UserDataController.SetUserFirstExecutionDate(DateTime.Now.AddHours(-47));
		AppLockManager locks = LockScene("Escaparate", PurchaseDefs.SCENE_ESCAPARATE, true);
		Assert.Equal(LockModeEnum.PURCHASE_LOCK, locks.LockMode);
		Assert.True(locks.IsMainLockPotentialActive);

		UserDataController.SetUserFirstExecutionDate(DateTime.Now.AddHours(-49));
		// The mode is worked out on Initialize, so it is called again after changing the date.
		locks.Initialize();
		Assert.Equal(LockModeEnum.VIDEO_LOCK, locks.LockMode);
		Assert.Equal(LockTargetModeEnum.FULLSCREEN, locks.LockTargetMode);

		IAP.TestSetBought(ALL);
		Purchase(payments, ALL);
		// Owning the bundle leaves only item locks and no main lock.
		Assert.Equal(LockTargetModeEnum.ITEMS, locks.LockTargetMode);
		Assert.False(locks.IsMainLockPotentialActive);
	}

	[Fact]
	public void TheShopButtonStaysInteractableUntilEverythingIsOwned()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		GameObject shop = new GameObject("Shop");
		shop.AddComponent<PlayAudioId>();
		ButtonAudioBase button = shop.AddComponent<ButtonAudioBase>();
		shop.AddComponent<DisabledShopButton>();
		// One frame starts DisabledShopButton before any purchase.
		Host.Step();
		IAP.TestSetBought(DRESSUP);
		Purchase(payments, DRESSUP);
		// One scene owned still leaves items to buy, so the button stays interactable; owning ALL
		// owns everything and turns it off.
		Assert.True(button.interactable);

		IAP.TestSetBought(ALL);
		Purchase(payments, ALL);
		Assert.False(button.interactable);
	}

	[Fact]
	public void TheTestBenchShowsEachProductsStateAndResetClearsTheSavedData()
	{
		Managers();
		Assert.True(ConfigUpdated());
		GameObject scene = new GameObject("TestInApps");
		// Kept inactive while rows are wired, so the controllers see their fields when the scene
		// is activated.
		scene.SetActive(false);
		List<PaymentTestItemController> rows = new List<PaymentTestItemController>();
		foreach (string id in new[] { COSER, ALL })
		{
			GameObject row = new GameObject(id);
			row.transform.SetParent(scene.transform);
			// Each row carries the toggle and text its controller fills with the product's state
			// and id.
			row.AddComponent<Toggle>();
			row.AddComponent<Text>();
			rows.Add(row.AddComponent<PaymentTestItemController>());
			rows[rows.Count - 1].paymentId = id;
		}
		PaymentTestController bench = scene.AddComponent<PaymentTestController>();
		bench.removeAdsToggle = new GameObject("Ads").AddComponent<Toggle>();
		rows.ForEach(r => r.paymentController = bench);
		// Activating and stepping one frame fills the rows: each text is its id and every toggle
		// starts off.
		scene.SetActive(true);
		Host.Step();
		Assert.Equal(COSER, rows[0].text.text);
		Assert.False(rows[0].toggle.isOn || rows[1].toggle.isOn || bench.removeAdsToggle.isOn);

		IAP.TestSetBought(COSER);
		// DoPayment buys through the payments manager; three frames later only the bought row is
		// on.
		rows[0].DoPayment();
		Host.Step(1f / 30f, 3);
		Assert.True(rows[0].toggle.isOn);
		Assert.False(rows[1].toggle.isOn);

		// Resetting clears the saved purchases, and CheckPayments re-reads them at once, turning
		// the row off without stepping.
		new GameObject("Reset").AddComponent<ResetPaymentsTest>().ResetPayments();
		bench.CheckPayments();
		Assert.False(rows[0].toggle.isOn);
	}

	[Fact]
	public void TheDebugInspectorCopiesTheCatalogueAndTheFakeStubOwnsNothingReal()
	{
		PaymentsManager payments = Managers();
		Assert.True(ConfigUpdated());
		// Added to the payments object and started for a frame before its copy methods are called.
		PaymentsManagerDebug inspector = payments.gameObject.AddComponent<PaymentsManagerDebug>();
		Host.Step();
		inspector.paymentId = DRESSUP;
		inspector.GetPayments();
		inspector.GetHierarchy();
		inspector.GetAllParentPayments();
		// Trace for DRESSUP: ten payments copied, three hierarchy entries, and parents ALL then
		// "virtual.adds".
		Assert.Equal(10, inspector.paymentsDictDebug.Length);
		Assert.Equal(3, inspector.hierarchyDictDebug.Length);
		Assert.Equal(new[] { ALL, "virtual.adds" }, inspector.allParentsPaymentsFromPaymentId);

		// TestManagerPayment keeps its own list of payment states: buying there marks COSER owned
		// and raises OnPurchase once, while the payments manager still reports COSER unowned.
		TestManagerPayment fake = new GameObject("Fake").AddComponent<TestManagerPayment>();
		fake.payments = new List<PaymentState> { new PaymentState { id = COSER } };
		int simulated = 0;
		fake.OnPurchase += () => simulated++;
		fake.Purchase(COSER);
		Assert.True(fake.IsPurchased(COSER));
		Assert.Equal(1, simulated);
		Assert.False(payments.IsPaymentPurchased(COSER));
	}
}
