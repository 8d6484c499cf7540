/*
 * Checks remote configuration, image downloads, A/B group assignment and analytics wiring against
 * a local TestServer and the test host. GameConfigManager is built inactive around a bundled
 * game_config.json and then activated with parseOnStart set. Its OnGetConfigFromServer event is
 * counted to tell when a downloaded or cached config has been applied. Images are encoded as PNG
 * from chosen pixels, so the decoded textures can be compared pixel by pixel. Analytics objects
 * are assembled from prefabs and configuration assets, and the event names in those assets must
 * reappear in the sent lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.adjust.sdk;
using com.CYNORIX.GameManagerFramework.Base;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ConfigTests : GameTest
{
	const string ConfigPath = "/config/game_config.json";

	static string Config(string androidVersion)
	{
		// Only lastAndroidBundleVersion varies, which shows whether the bundled, cached or
		// downloaded copy was applied last.
		return "{\"lastIOSBundleVersion\":\"2.0.7\",\"lastAndroidBundleVersion\":\"" + androidVersion + "\",\"notificationsList\":[]}";
	}

	static GameConfigManager BuildConfigManager(Action raised)
	{
		GameObject go = new GameObject("GameConfig");
		go.SetActive(false);
		GameConfigManager manager = go.AddComponent<GameConfigManager>();
		manager.localConfig = ScriptableObject.CreateInstance<GameConfigAsset>();
		manager.localConfig.localConfig = new TextAsset(Bundled("game_config.json"));
		manager.parseOnStart = true;
		// The handler is attached before activation, so a config applied during the first frames
		// is still counted.
		manager.OnGetConfigFromServer += () => raised();
		go.SetActive(true);
		return manager;
	}

	static byte[] Png(params Color32[] pixels)
	{
		// The texture is one row of RGBA32 without mipmaps, one pixel per colour, so alpha is kept
		// and the lossless PNG decodes back to the same pixels.
		Texture2D texture = new Texture2D(pixels.Length, 1, TextureFormat.RGBA32, false);
		texture.SetPixels32(pixels);
		return texture.EncodeToPNG();
	}

	[Fact]
	public void TheConfigIsDownloadedWithANoCacheQueryImportedCachedAndAnnounced()
	{
		using (TestServer server = StartServer())
		{
			server.Serve(ConfigPath, Config("30"));
			int raised = 0;
			GameConfigManager manager = BuildConfigManager(() => raised++);

			// After one step only the bundled config, with version 17, is loaded.
			Host.Step();
			Assert.Equal("17", manager.localConfig.config.lastAndroidBundleVersion);
			// When the download lands it replaces the bundled values and is written verbatim to
			// game_config.json under dataPath. The single request carries a numeric NoCache query.
			Assert.True(Host.RunUntil(() => raised == 1, 1f));

			Assert.Equal("30", manager.localConfig.config.lastAndroidBundleVersion);
			Assert.Empty(manager.localConfig.config.notificationsList);
			Assert.Equal(Config("30"), File.ReadAllText(Path.Combine(dataPath, "game_config.json")));
			Assert.Matches(@"^/config/game_config\.json\?NoCache=\d+$", Assert.Single(server.Requests));
		}
	}

	[Fact]
	public void WithTheServerDownTheCachedConfigIsReadAndEachResumeRetriesUntilTheServerAnswers()
	{
		Directory.CreateDirectory(dataPath);
		File.WriteAllText(Path.Combine(dataPath, "game_config.json"), Config("25"));
		// With no server answering, the download fails, so the cached 25 is applied and the event
		// still fires once.
		StartServer().Dispose();
		int raised = 0;
		GameConfigManager manager = BuildConfigManager(() => raised++);

		Assert.True(Host.RunUntil(() => raised == 1, 1f));
		Assert.Equal("25", manager.localConfig.config.lastAndroidBundleVersion);

		using (TestServer server = StartServer())
		{
			server.Serve(ConfigPath, Config("31"));
			// A resume retries the download. With the server back, 31 arrives and the event fires
			// a second time.
			Host.ApplicationPause(false);
			Assert.True(Host.RunUntil(() => raised == 2, 1f));
			Assert.Equal("31", manager.localConfig.config.lastAndroidBundleVersion);

			// Now that the server answered, a resume fetches nothing more.
			Host.ApplicationPause(false);
			Host.Step(0.1f, 5);
			Assert.Single(server.Requests);
			Assert.Equal(2, raised);
		}
	}

	[Fact]
	public void AnImageArrivesWithItsPixelsAndAMissingOneIsAnError()
	{
		using (TestServer server = StartServer())
		{
			// Green has alpha 128, which checks that partial transparency survives the download.
			Color32 red = new Color32(255, 0, 0, 255), green = new Color32(0, 255, 0, 128);
			// The lock guards Files, which the running server also reads.
			lock (server.Files) server.Files["/img/car.png"] = Png(red, green);
			List<Texture2D> textures = new List<Texture2D>();
			List<bool> errors = new List<bool>();
			RemoteTextureManager remote = SingletonGameObject<RemoteTextureManager>.Instance;

			remote.GetTexture("http://localhost/img/car.png", (texture, isError) => { textures.Add(texture); errors.Add(isError); });
			Assert.True(Host.RunUntil(() => errors.Count == 1, 1f));
			remote.GetTexture("http://localhost/img/none.png", (texture, isError) => { textures.Add(texture); errors.Add(isError); });
			Assert.True(Host.RunUntil(() => errors.Count == 2, 1f));

			// The missing file reports isError true with a null texture. The found one decodes to
			// exactly red then green.
			Assert.Equal(new[] { false, true }, errors);
			Assert.Equal(new[] { red, green }, textures[0].GetPixels32());
			Assert.Null(textures[1]);
		}
	}

	[Fact]
	public void AVersionedImageIsSavedAsPngAndReusedUntilItsVersionChanges()
	{
		using (TestServer server = StartServer())
		{
			Color32 red = new Color32(255, 0, 0, 255), blue = new Color32(0, 0, 255, 255);
			lock (server.Files) server.Files["/img/promo.png"] = Png(red);
			List<Color32> loaded = new List<Color32>();
			// An error is recorded as the default colour, otherwise as the first pixel.
			Texture2DLoaderManager.OnTextureLoaded callback = (error, texture) => loaded.Add(error ? default(Color32) : texture.GetPixels32()[0]);
			Texture2DLoaderManager loader = Texture2DLoaderManager.Instance;

			// Version 1 is downloaded and saved as promo.png. The same version asked again is
			// served from that file, so red comes back although the server now holds blue. Version
			// 2 downloads again, which makes two requests in all.
			loader.GetTexture("http://localhost/img/promo.png", "1", callback);
			Assert.True(Host.RunUntil(() => loaded.Count == 1, 1f));
			Assert.True(File.Exists(Path.Combine(dataPath, "promo.png")));

			lock (server.Files) server.Files["/img/promo.png"] = Png(blue);
			loader.GetTexture("http://localhost/img/promo.png", "1", callback);
			Assert.True(Host.RunUntil(() => loaded.Count == 2, 1f));
			loader.GetTexture("http://localhost/img/promo.png", "2", callback);
			Assert.True(Host.RunUntil(() => loaded.Count == 3, 1f));

			Assert.Equal(new[] { red, red, blue }, loaded);
			Assert.Equal(2, server.Requests.Count);
		}
	}

	[Fact]
	public void TheABGroupIsDrawnOnceSavedAndKeptInTheNextRun()
	{
		// The group is drawn once and stored as an int under AB_TYPE. After Host.Reset the same
		// group is read back, and the suffix follows it.
		ABType drawn = ABTestManager.GetABType();
		Assert.True(ABTestManager.IsABTypeSet());
		Assert.Equal((int)drawn, PlayerPrefs.GetInt("AB_TYPE"));

		Host.Reset();
		Assert.Equal(drawn == ABType.A ? "_A" : "_B", ABTestManager.GetABTypeSuffix());
		Assert.Equal(drawn, ABTestManager.GetABType());
	}

	[Fact]
	public void AnUnknownStoredGroupGivesNoSuffixAndIsKept()
	{
		// A stored 7 is neither A nor B. The suffix is empty, and the value is kept rather than
		// redrawn.
		PersistenceManager.SaveInt("AB_TYPE", 7);
		Assert.Equal("", ABTestManager.GetABTypeSuffix());
		Assert.Equal(7, PlayerPrefs.GetInt("AB_TYPE"));
	}

	// Filled like an asset the engine loads: fields first, then OnEnable (on the copy).
	static T Asset<T>(Action<T> fill) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		fill(asset);
		return Object.Instantiate(asset);
	}

	static AnalyticsManager BuildAnalytics(Settings settings, bool activateAdjust = true, bool activateGA = true)
	{
		// Each tracker is built on an inactive object and turned into a prefab by Host.MakePrefab
		// before it is handed to the AnalyticsManager.
		GameObject adjustPrefab = new GameObject("AdjustPrefab");
		adjustPrefab.SetActive(false);
		AdjustManager adjust = adjustPrefab.AddComponent<AdjustManager>();
		adjust.androidConfig = Asset<AdjustEventsConfig>(c => { c.appToken = "app"; c.eventSceneTool = "tool_scene"; c.eventAllPurchase = "all_purchase"; });
		// SewingMachine maps to the TOOL scene event and purchase id all maps to ALL. With the
		// event names above, these map to tool_scene and all_purchase.
		adjust.sceneEventsConfig = Asset<AdjustSceneEventsConfig>(c => c.sceneConfig = new List<AdjustSceneConfig> { new AdjustSceneConfig { sceneId = "SewingMachine", sceneEvent = SceneEvent.TOOL } });
		adjust.purchaseEventsConfig = Asset<AdjustPurchaseEventsConfig>(c => c.purchaseConfig = new List<AdjustPurchaseConfig> { new AdjustPurchaseConfig { purchaseId = "all", purchaseEvent = PurchaseEvent.ALL } });
		Host.MakePrefab(adjustPrefab);

		GameObject gaPrefab = new GameObject("GAPrefab");
		gaPrefab.SetActive(false);
		GAManager ga = gaPrefab.AddComponent<GAManager>();
		ga.settings = settings;
		ga.config = Asset<GAConfig>(c =>
		{
			c.eventNameStartApp = "start_app"; c.eventNameStartGame = "start_game"; c.eventParamNameZone = "zone";
			c.eventNameIAP = "iap"; c.eventValueOK = "ok"; c.eventNameOptions = "options"; c.eventParamNameSound = "sound"; c.eventValueOff = "off";
		});
		Host.MakePrefab(gaPrefab);

		GameObject go = new GameObject("AnalyticsManager");
		go.SetActive(false);
		AnalyticsManager analytics = go.AddComponent<AnalyticsManager>();
		analytics.adjustPrefab = adjustPrefab;
		analytics.gameAnalyticsPrefab = gaPrefab;
		analytics.gaSettings = settings;
		analytics.activateAdjust = activateAdjust;
		analytics.activateGA = activateGA;
		go.SetActive(true);
		return analytics;
	}

	static void TrackSceneStartPurchaseAndSound()
	{
		AnalyticsManager.GetInstance().TrackPlayInScene();
		AnalyticsManager.GetInstance().TrackPurchaseOk("all");
		AnalyticsManager.GetInstance().TrackSoundOption(true);
	}

	[Fact]
	public void TrackingReachesAdjustAndGameAnalyticsWithTheNamesAndValuesBuilt()
	{
		// Group B is stored and the SewingMachine scene loaded first. The scene name, the zone
		// parameter and the B suffix therefore show up in the events, and settings.Build turns
		// from 1.0 into 1.0_B.
		PersistenceManager.SaveInt("AB_TYPE", (int)ABType.B);
		Host.RegisterScene("SewingMachine", () => { });
		Application.LoadLevel("SewingMachine");
		Host.Step();
		Settings settings = ScriptableObject.CreateInstance<Settings>();
		settings.Build = new[] { "1.0" };
		BuildAnalytics(settings);
		Host.Step();

		TrackSceneStartPurchaseAndSound();

		Assert.Equal(new[] { "start:app", "event:tool_scene", "event:all_purchase" }, Adjust.Sent);
		Assert.Equal(new[] { "design:start_app:1", "design:start_game:zone:SewingMachine:1", "design:iap:all:SewingMachine:ok", "design:options:sound:off" }, GameAnalytics.Sent);
		Assert.Equal(new[] { "1.0_B" }, settings.Build);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwitchedOffTrackersGetNoEvents()
	{
		BuildAnalytics(ScriptableObject.CreateInstance<Settings>(), false, false);
		Host.Step();
		// The lists are cleared after setup, so only the tracking and pause below are checked.
		// With both trackers switched off, these must add nothing and throw nothing.
		Adjust.Sent.Clear();
		GameAnalytics.Sent.Clear();

		TrackSceneStartPurchaseAndSound();
		Host.ApplicationPause(true);

		Assert.Empty(Adjust.Sent);
		Assert.Empty(GameAnalytics.Sent);
		Assert.Empty(Host.Exceptions);
	}
}
