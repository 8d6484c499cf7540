/*
 * Plays the shop window and customers scenes through the GameManager. LoadWindow and LoadShop
 * register a builder that creates each scene's objects, wires its state chain and activates its
 * root, and Load waits until that level is in. Tests then drive tools with DragTo, holds and key
 * clicks, settling between states, and check progress counts, the current state, cues, layered
 * music and the events GameAnalytics records. The constructor shortens the animation states and
 * builds analytics, payments and ads before any scene loads. The holders that LoadWindow and
 * LoadShop return are filled only while the builder runs, so their fields are valid once Load
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.CYNORIX.GameManagerFramework.Base;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using AOType = ActionObjectDefinitions.ActionObjectType;

/// <summary>
/// The shop window (Escaparate) and the customers scene, built here as their engine scenes would hold
/// them, loaded through the GameManager and played with drags, holds and key taps.
/// </summary>
public class ShopTests : GameTest
{
	public ShopTests()
	{
		// The ads config download is refused on this machine, so the bundled config is used.
		Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", "http://127.0.0.1:1");
		AudioTests.RegisterAudioManager();
		// Each listed animation state lasts 0.2 s, so the tray, flap and close animations end
		// within the tests' waits; Settle's 0.8 s covers four such states.
		foreach (string state in new[] { "Scroll_DoOut", "Scroll_DoIn", "Do_Out", "Do_In", "entry", "close", "swipe" })
		{
			Host.StateLengths[state] = 0.2f;
		}
		BuildServices();
	}

	// Analytics reporting to GameAnalytics, and the payments and ads managers with their bundled configs.
	static void BuildServices()
	{
		// Built inactive so the GameAnalytics components do not start before settings and config
		// are filled; it is then used only as a prefab.
		GameObject gaPrefab = new GameObject("GameAnalytics");
		gaPrefab.SetActive(false);
		GAManager ga = gaPrefab.AddComponent<GAManager>();
		ga.settings = ScriptableObject.CreateInstance<Settings>();
		ga.settings.Build = new[] { "1" };
		ga.config = ScriptableObject.CreateInstance<GAConfig>();
		// These names make up the recorded events: Objectives reads the "design:objective:" ones,
		// the end asserts read "design:end:zone:<scene>:objectives" and ":complete:time", and the
		// card test counts "design:cash:".
		ga.config.eventNameObjective = "objective";
		ga.config.eventParamNameCompleted = "done";
		ga.config.eventNameEndGame = "end";
		ga.config.eventParamNameZone = "zone";
		ga.config.eventValueComplete = "complete";
		ga.config.eventParamNameTime = "time";
		ga.config.eventParamNameObjectives = "objectives";
		ga.config.eventNameCashRegister = "cash";
		Host.MakePrefab(gaPrefab);
		// The analytics manager is filled while inactive, then activated so it starts with both
		// prefabs set and GameAnalytics on.
		GameObject go = new GameObject("AnalyticsManager");
		go.SetActive(false);
		AnalyticsManager analytics = go.AddComponent<AnalyticsManager>();
		analytics.adjustPrefab = Host.MakePrefab(new GameObject("Adjust"));
		analytics.gameAnalyticsPrefab = gaPrefab;
		analytics.gaSettings = ga.settings;
		analytics.activateGA = true;
		go.SetActive(true);

		// Payments comes next, then ads, each reading its bundled config through Bundled.
		BuildPayments();

		AdsConfigAsset config = ScriptableObject.CreateInstance<AdsConfigAsset>();
		config.localConfig = new TextAsset(Bundled("AdsConfig.json"));
		GameObject adsGo = new GameObject("AdsManager");
		// Inactive while its fields are filled, so its start-up sees the local config, the video
		// manager and the internet checker.
		adsGo.SetActive(false);
		AdsManager ads = adsGo.AddComponent<AdsManager>();
		ads.localConfig = config;
		ads.sponsorPayManager = adsGo.AddComponent<SponsorPayManager>();
		ads.internetChecker = adsGo.AddComponent<InternetChecker>();
		adsGo.SetActive(true);
		// Handed out once, the manager is kept across the level loads.
		Assert.Same(ads, AdsManager.Instance);
	}

	// ---- building blocks ----

	static GameObject Go(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		// Parented without keeping world position and then placed by world position, so x and y
		// are world coordinates whatever the parent; e.g. a stain marker at (300, 620) under the
		// cover ends at (300, 620). An object asked for inactive comes back inactive, so
		// components added to it afterwards do not start until it is activated.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.position = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	static T With<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	static Image NewImage(GameObject go)
	{
		// Each image gets its own material and sprite, so tests can tell objects apart by
		// reference with Assert.Same.
		Image image = go.AddComponent<Image>();
		image.material = new Material(Shader.Find("UI/Default"));
		image.sprite = NewSprite();
		return image;
	}

	static T Tool<T>(AOType type) where T : ToolConfigStatic
	{
		// The id is the enum name, e.g. AOType.TSHIRT gives "TSHIRT", so two configs of one type
		// share an id; tests compare configs by reference instead.
		T config = ScriptableObject.CreateInstance<T>();
		config.id = type.ToString();
		config.aoType = type;
		config.sprite = NewSprite();
		config.material = new Material(Shader.Find("UI/Default"));
		return config;
	}

	static ToolConfigStaticGroup Group(string id, params ToolConfigStatic[] tools)
	{
		return new ToolConfigStaticGroup { id = id, toolConfigList = tools.ToList() };
	}

	// A tool that can be pulled out of its place in any direction and goes back there.
	static ActionObjectDrag Draggable(GameObject go, AOType type, bool backToParent = true)
	{
		// The image comes first; the collider read below is never added here, so this relies on it
		// being present once ActionObjectDrag is added.
		NewImage(go);
		ActionObjectDrag tool = go.AddComponent<ActionObjectDrag>();
		tool.actionObjectType = type;
		tool.angleRange = 90;
		// A 60 by 60 hit box around the tool.
		tool.GetComponent<BoxCollider2D>().size = new Vector2(60, 60);
		// Money prefabs pass false, so only tray and card tools get the component that sends them
		// back to their place.
		if (backToParent)
		{
			go.AddComponent<TargetPrefabsParent>();
		}
		return tool;
	}

	static T Zone<T>(GameObject go, ActionMode mode, float size, params AOType[] allowed) where T : ActionZone
	{
		// Tagged as an action zone with a square collider of size by size, e.g. 100 gives 100 by
		// 100 around its position; the allowed types are appended to the list the component starts
		// with.
		go.tag = Tags.ACTION_ZONE;
		go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		T zone = go.AddComponent<T>();
		zone.actionMode = mode;
		zone.allowedActionObjectTypes.AddRange(allowed);
		return zone;
	}

	static InstantiatePrefab Particles(GameObject go)
	{
		// Each call makes its own empty prefab for the zone to instantiate as its particles.
		InstantiatePrefab particles = go.AddComponent<InstantiatePrefab>();
		particles.prefab = Host.MakePrefab(new GameObject("Particles"));
		return particles;
	}

	// The scene's cues and its layered music.
	static void SceneAudio(Transform parent, string layeredGroup, params string[] cues)
	{
		// Trace of clip lengths: 5000 samples at 1000 Hz make each cue five seconds, and 60000 at
		// 1000 Hz make each of the six layers sixty seconds, longer than the waits here.
		GameObject audio = Go("Audio", parent);
		audio.AddComponent<AudioManagerPerScene>();
		foreach (string cue in cues)
		{
			// Each cue's clip carries the cue's name, which Playing matches on.
			PlayAudioId play = With<PlayAudioId>(Go(cue, audio.transform));
			play.audioId = cue;
			play.audioClip = AudioClip.Create(cue, 5000, 1, 1000, false);
		}
		AudioGroupLayered layered = With<AudioGroupLayered>(Go("Layers", audio.transform));
		layered.config = new AudioGroupConfig(layeredGroup, 1, 1f, 1f);
		layered.layers = Enumerable.Range(0, 6).Select(i => AudioClip.Create("layer" + i, 60000, 1, 1000, false)).ToArray();
	}

	static bool Playing(string cue)
	{
		// Looks only at the first audio group's sources, matching a playing source by clip name,
		// which for cues equals the cue id.
		return AudioManager.Instance.audioGroups[0].GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip.name == cue);
	}

	static int LayersOn(MKBScene scene)
	{
		// Counts sources on a layer clip at a volume above zero; both scenes end with four of the
		// six layers on.
		return scene.GetComponentsInChildren<AudioSource>().Count(s => s.clip != null && s.clip.name.StartsWith("layer") && s.volume > 0);
	}

	// Drags the tool from where it is onto the point and lets go there.
	static void DragTo(ActionObjectDrag tool, Vector3 to)
	{
		// Trace: from (200, 100) to (200, 450) the mouse is set to (200, 537.5), a quarter of the
		// 350 move beyond the target, before four drag steps; the pointer is released at the
		// target and a last frame lets the drop take effect.
		Vector2 from = tool.transform.position;
		Vector2 target = to;
		Host.PointerDown(tool.gameObject, from);
		// The tool keeps the offset of the first drag step, so the pointer ends that much further on.
		Input.HostSetMouse(target + (target - from) / 4, true);
		Host.Drag(tool.gameObject, from, target, 4);
		Host.Step();
		Host.PointerUp(tool.gameObject, target);
		Input.HostSetMouse(target, false);
		Host.Step();
	}

	static void Load(string scene, Action build)
	{
		Host.RegisterScene(scene, build);
		// The manager first finishes starting the level the test began in.
		GameManager manager = SingletonGameObject<GameManager>.Instance;
		Host.Step();
		// The load is then awaited for up to three seconds, until the level name matches and the
		// manager has stopped loading.
		manager.LoadLevel(scene);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == scene && !SingletonGameObject<GameManager>.Instance.isLoading, 3f));
	}

	// Lets the tray swap of a new state play out.
	static void Settle()
	{
		// Eight steps of 0.1 s give 0.8 s, enough for four 0.2 s animation states.
		Host.Step(0.1f, 8);
	}

	static List<string> Objectives()
	{
		// Each event name is split on colons and its fourth field is the state id, e.g.
		// "camisetas", in the order the states were completed.
		return GameAnalytics.Sent.Where(e => e.StartsWith("design:objective:")).Select(e => e.Split(':')[3]).ToList();
	}

	// The win prefab comes up, the game is tracked COMPLETE with the states left, and Home loads after endSceneTime.
	static void AssertWonAndGoesHome(MKBScene scene, string sceneName, int states)
	{
		// The win prefab becomes the placeholder's single child; waits up to eight seconds for it.
		Transform end = scene.canvasEndScenePlaceholder;
		Assert.True(Host.RunUntil(() => end.childCount == 1, 8f));
		// The end event carries the number of states reported, e.g. 5 for the window and 1 for a
		// run that starts at payment.
		Assert.Contains(GameAnalytics.Sent, e => e.StartsWith("design:end:zone:" + sceneName + ":objectives") && e.EndsWith(":" + states));
		Assert.Contains(GameAnalytics.Sent, e => e.StartsWith("design:end:zone:" + sceneName + ":complete:time"));
		Assert.Contains("[Log] [AdsManager] OnScene Event " + sceneName, Host.Log);
		// 2.5 s after the win the scene is still loaded, and within one more second Home loads, so
		// the end delay lies between 2.5 and 3.5 s.
		Host.Step(0.1f, 25);
		Assert.Equal(sceneName, Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == ScenesDefinitions.MENU_HOME, 1f));
	}

	// ---- the shop window ----

	class Window
	{
		/// <summary>
		/// Filled by the builder in LoadWindow; tray holds the dressing tools and tray1 the
		/// cleaners and the bulb.
		/// </summary>
		public EscaparateScene scene;
		public ActionObjectDrag[] tray = new ActionObjectDrag[2], tray1 = new ActionObjectDrag[2];
		public ToolConfigStaticEscaparate shirt, hat, toy, spray, cloth, bulb;
		public Image shirtShown, hatShown, toyShown;
		public Transform shirtSpot, hatSpot, toySpot;
		/// <summary>
		/// These become the cover's own marker lists, so they fill as the builder adds markers.
		/// </summary>
		public List<Transform> stains = new List<Transform>(), sockets = new List<Transform>();
		public Animator cover, glass;
		public SceneStateBase coverState;
	}

	static ActionObjectDrag TraySlot(Transform tray, float x)
	{
		// Slots start as type NONE; the tray sets the type from the config it places, which
		// TrayTool checks.
		return Draggable(Go("Slot", tray, x, 100), AOType.NONE);
	}

	static T Spot<T>(Transform room, List<Transform> markers, float x, AOType type, out Image shown) where T : ActionZone
	{
		// The marker is registered in the room list the scene reads the spot from; the zone, sized
		// 100, sits at the same point and takes one tool type.
		GameObject marker = Go("Marker", room, x, 450);
		markers.Add(marker.transform);
		T zone = Zone<T>(Go("Spot", marker.transform, x, 450), ActionMode.OBJECT_HOLD, 100, type);
		shown = NewImage(Go("Item", zone.transform, x, 450));
		return zone;
	}

	static CleanActionZone StainPrefab(float alphaFactor)
	{
		// Trace with alphaFactor 0.4: alpha 1 drops to 0.6, then 0.2, then below zero on the third
		// cleaning; with 1 a single cleaning clears it. Spray and cloth are both accepted.
		GameObject go = new GameObject("Stain");
		NewImage(go).color = new Color(0.5f, 0.4f, 0.3f, 1f);
		CleanActionZone stain = Zone<CleanActionZone>(go, ActionMode.OBJECT_HOLD, 100, AOType.CLEANER1, AOType.CLEANER3);
		stain.alphaFactor = alphaFactor;
		stain.scriptParticulas = Particles(go);
		Host.MakePrefab(go);
		return stain;
	}

	// The window with its trays, room spots, cover with stains at (300|500, 620) and one bulb socket;
	// startAtCover makes the cover the first state.
	static Window LoadWindow(int stains, float alphaFactor, bool startAtCover = false)
	{
		// Tool configs are made before the builder so the test keeps the same references the trays
		// show.
		Window w = new Window();
		w.shirt = Tool<ToolConfigStaticEscaparate>(AOType.TSHIRT);
		w.hat = Tool<ToolConfigStaticEscaparate>(AOType.HATS);
		w.toy = Tool<ToolConfigStaticEscaparate>(AOType.TOYS);
		w.spray = Tool<ToolConfigStaticEscaparate>(AOType.CLEANER1);
		w.cloth = Tool<ToolConfigStaticEscaparate>(AOType.CLEANER3);
		w.bulb = Tool<ToolConfigStaticEscaparate>(AOType.BULB);
		Load(ScenesDefinitions.SCENE_ESCAPARATE, () =>
		{
			PixelCamera();
			GameObject root = Go("Escaparate", null, active: false);
			w.scene = With<EscaparateScene>(root);
			w.scene.winPrefab = Host.MakePrefab(new GameObject("Win"));
			w.scene.canvasEndScenePlaceholder = Go("End", root.transform).transform;
			SceneAudio(root.transform, AudioGroupConst.AUDIOGROUP_ESCAPARATE_LAYERED);

			EscaparateSetup setup = With<EscaparateSetup>(Go("Setup", root.transform));
			setup.sceneRef = w.scene;
			w.scene.dynamicSetup = setup;
			setup.toolScroll = With<AOPageSetupEscaparate>(Go("Tray", root.transform));
			setup.toolScroll1 = With<AOPageSetupEscaparate>(Go("Tray1", root.transform));
			for (int i = 0; i < 2; i++)
			{
				w.tray[i] = TraySlot(setup.toolScroll.transform, 200 + 150 * i);
				w.tray1[i] = TraySlot(setup.toolScroll1.transform, 650 + 150 * i);
			}
			setup.toolScroll.toolObList = w.tray.Select(t => t.gameObject).ToList();
			setup.toolScroll1.toolObList = w.tray1.Select(t => t.gameObject).ToList();
			setup.toolScroll.gameObject.AddComponent<Animator>();
			setup.toolScroll1.gameObject.AddComponent<Animator>();
			setup.toolGroupConfig.toolConfigGroupList = new List<ToolConfigStaticGroup>
			{
				Group("Camisetas", w.shirt), Group("gorros", w.hat), Group("toys", w.toy),
				Group("cleaner", w.spray, w.cloth), Group("bombillas", w.bulb)
			};
			setup.Rooms = new List<GameObject> { Host.MakePrefab(new GameObject("Room")) };
			setup.roomParent = Go("RoomParent", root.transform).transform;

			RoomSetup room = With<RoomSetup>(Go("Room", root.transform));
			Image shown;
			Spot<TShirtActionZone>(room.transform, room.Scroll1, 200, AOType.TSHIRT, out shown).TShirt = shown.gameObject;
			w.shirtShown = shown;
			Spot<HatActionZone>(room.transform, room.Scroll2, 400, AOType.HATS, out shown).Hat = shown.gameObject;
			w.hatShown = shown;
			Spot<ToyActionZone>(room.transform, room.Scroll3, 600, AOType.TOYS, out shown).Toy = shown.gameObject;
			w.toyShown = shown;
			w.shirtSpot = room.Scroll1[0];
			w.hatSpot = room.Scroll2[0];
			w.toySpot = room.Scroll3[0];

			CoverSetup cover = With<CoverSetup>(Go("Cover", root.transform));
			w.cover = cover.gameObject.AddComponent<Animator>();
			setup.coverSetup = cover;
			cover.Mancha1 = StainPrefab(alphaFactor);
			// Mancha2 and Mancha3 share one prefab; only Manchas1 gets markers, e.g. two stains at
			// (300, 620) and (500, 620).
			cover.Mancha2 = cover.Mancha3 = StainPrefab(alphaFactor);
			for (int i = 0; i < stains; i++)
			{
				cover.Manchas1.Add(Go("StainMarker", cover.transform, 300 + 200 * i, 620).transform);
			}
			w.stains = cover.Manchas1;
			GameObject socket = new GameObject("Socket");
			// The bulb socket takes a bulb in tap mode and shows its material on the override
			// image.
			EscaparateDroppableActionZone socketZone = Zone<EscaparateDroppableActionZone>(socket, ActionMode.OBJECT_TAP, 100, AOType.BULB);
			socketZone.objectOverride = NewImage(socket);
			socketZone.scriptParticulas = Particles(socket);
			cover.Bombilla = Host.MakePrefab(socket);
			cover.Bombillas.Add(Go("SocketMarker", cover.transform, 850, 450).transform);
			w.sockets = cover.Bombillas;

			Transform states = Go("States", root.transform).transform;
			TShirtState shirts = With<TShirtState>(Go("TShirts", states));
			HatsState hats = With<HatsState>(Go("Hats", states));
			ToysState toys = With<ToysState>(Go("Toys", states));
			CoverState coverState = With<CoverState>(Go("Cover", states));
			BombillasState bulbs = With<BombillasState>(Go("Bulbs", states));
			EsceneFinishState finish = With<EsceneFinishState>(Go("Finish", states));
			// States run in this order with matching ids, the last with no next state; the ids are
			// the objective names the tests expect.
			SceneStateBase[] chain = { shirts, hats, toys, coverState, bulbs, finish };
			string[] ids = { "camisetas", "gorros", "toys", "cleaner", "bombillas", "finish" };
			for (int i = 0; i < chain.Length; i++)
			{
				chain[i].stateId = ids[i];
				chain[i].nextState = i + 1 < chain.Length ? chain[i + 1] : null;
			}
			w.glass = Go("Glass", root.transform).AddComponent<Animator>();
			coverState.glassAnimator = w.glass;
			bulbs._sceneSetup = setup;
			w.coverState = coverState;
			// startAtCover skips the three dressing states.
			w.scene.initState = startAtCover ? coverState : shirts;
			// Activated only after everything is wired, so the scene's components start with their
			// references set.
			root.SetActive(true);
		});
		return w;
	}

	static ActionObjectDrag TrayTool(ActionObjectDrag[] tray, ToolConfigStatic config)
	{
		// Settles first so the tray has swapped to the current state's tools, then picks the
		// active slot showing this config.
		Settle();
		ActionObjectDrag tool = tray.First(t => t.gameObject.activeSelf && t.data == config);
		Assert.Equal(config.aoType, tool.actionObjectType);
		return tool;
	}

	static float Alpha(Transform marker)
	{
		// Reads the first stain instantiated under the marker.
		return marker.GetComponentInChildren<CleanActionZone>().GetComponent<Image>().color.a;
	}

	[Fact]
	public void ShopWindowIsDressedCleanedAndLitStageByStageThenWonAndLeftForHome()
	{
		Window w = LoadWindow(stains: 1, alphaFactor: 1f);
		EscaparateScene scene = w.scene;
		// The scene starts at dressing, and the room prefab is instantiated once.
		Assert.IsType<TShirtState>(scene.currentState);
		Assert.Single(scene.dynamicSetup.roomParent.Cast<Transform>());

		ActionObjectDrag shirt = TrayTool(w.tray, w.shirt);
		shirt.GetComponent<Image>().color = Color.red;
		DragTo(shirt, w.shirtSpot.position);
		// The shirt is shown through overrideSprite and keeps the dragged tool's color, while hats
		// and toys swap the sprite.
		Assert.Same(shirt.GetComponent<Image>().sprite, w.shirtShown.overrideSprite);
		Assert.Equal(Color.red, w.shirtShown.color);
		// With the one shirt spot filled no progress is left, and the chain moves on.
		Assert.Equal(0, scene.GetProgressCount("camisetas"));
		Assert.IsType<HatsState>(scene.currentState);

		ActionObjectDrag hat = TrayTool(w.tray, w.hat);
		DragTo(hat, w.hatSpot.position);
		Assert.Same(hat.GetComponent<Image>().sprite, w.hatShown.sprite);
		Assert.IsType<ToysState>(scene.currentState);

		ActionObjectDrag toy = TrayTool(w.tray, w.toy);
		DragTo(toy, w.toySpot.position);
		Assert.Same(toy.GetComponent<Image>().sprite, w.toyShown.sprite);
		Assert.IsType<CoverState>(scene.currentState);
		// Reaching the cover state plays Cover_DoIn.
		Assert.True(w.cover.GetCurrentAnimatorStateInfo(0).IsName("Cover_DoIn"));

		ActionObjectDrag spray = TrayTool(w.tray1, w.spray);
		// With factor 1 one spray clears the only stain; the spray leaves and the glass plays its
		// out animation.
		DragTo(spray, w.stains[0].position);
		Assert.True(Alpha(w.stains[0]) <= 0f);
		Assert.False(spray.gameObject.activeSelf);
		Assert.IsType<BombillasState>(scene.currentState);
		Assert.True(w.glass.GetCurrentAnimatorStateInfo(0).IsName(CoverState.ANIMATION_GLASS_DOOUT));

		ActionObjectDrag bulb = TrayTool(w.tray1, w.bulb);
		DragTo(bulb, w.sockets[0].position);
		// The bulb's material goes onto the socket's image.
		Assert.Same(w.bulb.material, w.sockets[0].GetComponentInChildren<EscaparateDroppableActionZone>().objectOverride.material);
		Assert.False(bulb.gameObject.activeSelf);
		Assert.IsType<EsceneFinishState>(scene.currentState);
		Assert.Equal(4, LayersOn(scene));

		// Five objectives are sent; the finish state sends none.
		Assert.Equal(new[] { "camisetas", "gorros", "toys", "cleaner", "bombillas" }, Objectives());
		// 4.5 s in the finish state pass without the win prefab, which comes later, reporting five
		// states.
		Host.Step(0.1f, 45);
		Assert.Equal(0, scene.canvasEndScenePlaceholder.childCount);
		AssertWonAndGoesHome(scene, ScenesDefinitions.SCENE_ESCAPARATE, 5);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EachCleanerApplicationFadesAStainByItsFactorAndACleanerLeavesWhenItCleansItsGroupsLastStain()
	{
		// Two stains with factor 0.4, starting at the cover.
		Window w = LoadWindow(stains: 2, alphaFactor: 0.4f, startAtCover: true);
		ActionObjectDrag spray = TrayTool(w.tray1, w.spray);
		ActionObjectDrag cloth = w.tray1.Single(t => t.data == w.cloth);

		DragTo(spray, w.stains[0].position);
		// Trace for one stain: 1 − 0.4 = 0.6 by spray, then 0.2 by cloth, both stains still
		// counted; the third cleaning takes it below zero and the count drops to 1.
		Assert.Equal(0.6f, Alpha(w.stains[0]), 3);
		DragTo(cloth, w.stains[0].position);
		Assert.Equal(0.2f, Alpha(w.stains[0]), 3);
		Assert.Equal(2, w.scene.GetProgressCount("cleaner"));
		DragTo(spray, w.stains[0].position);
		Assert.Equal(1, w.scene.GetProgressCount("cleaner"));
		// The spray stays while a stain is left.
		Assert.True(spray.gameObject.activeSelf);

		// A clean stain counts once however often it is cleaned again.
		DragTo(cloth, w.stains[0].position);
		Assert.Equal(1, w.scene.GetProgressCount("cleaner"));
		// Cleaning an already clean stain changes no count, and the other stain is still untouched
		// at alpha 1.
		Assert.Equal(1f, Alpha(w.stains[1]));
		for (int i = 0; i < 3; i++)
		{
			DragTo(cloth, w.stains[1].position);
		}
		// Three cloth cleanings clear the second stain (1, 0.6, 0.2, then below zero); only the
		// cloth, which cleaned the last stain, leaves, and the chain moves to the bulbs.
		Assert.False(cloth.gameObject.activeSelf);
		Assert.True(spray.gameObject.activeSelf);
		Assert.IsType<BombillasState>(w.scene.currentState);
		Assert.Empty(Host.Exceptions);
	}
	// ---- the customers ----

	class Shop
	{
		/// <summary>
		/// Filled by LoadShop's builder; tools are the two scroll slots, and flaps are the four
		/// hold zones shared by the paper steps.
		/// </summary>
		public CustomersScene scene;
		public ActionObjectDrag[] tools = new ActionObjectDrag[2];
		public ToolConfigStaticCustomer tissue, gift, tape, ribbon;
		public Transform box;
		public List<Transform> flaps = new List<Transform>(), tapeSpots = new List<Transform>(), placeholders = new List<Transform>();
		public TissuePaperState tissueState;
		public GiftPaperState giftState;
		public RibbonState ribbonState;
		public CashState cash;
		public CreditCardState card;
		public CustomersDraggableCashZone till;
		public CustomersDraggableCardZone cardZone;
		public CreditCardPadController pad;
		public List<Material> skins;
		public GameObject hands;
	}

	// One paper step: its four flaps (closed, hidden), the place they fold to, and a first place.
	static T PaperState<T>(Transform states, string id) where T : CustomersBaseState
	{
		// The flaps are indexed up, down, left, right in that order; all start hidden with an
		// Animator the fold checks read.
		T state = With<T>(Go(id, states));
		state.stateId = id;
		state.fistImage = NewSprite();
		GameObject[] flaps = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			flaps[i] = Go("Flap" + i, state.transform, active: false);
			NewImage(flaps[i]);
			flaps[i].AddComponent<Animator>();
		}
		state.upImage = flaps[0];
		state.downImage = flaps[1];
		state.leftImage = flaps[2];
		state.rigthImage = flaps[3];
		// finishPlace is where folded flaps are moved to, and AssertFlapsFolded checks that
		// parent.
		state.finishPlace = Go("Folded", state.transform, active: false);
		state.firstPlace = Go("First", state.transform, active: false);
		NewImage(state.PaperBase = Go("Base", state.transform));
		return state;
	}

	static Animator Animated(string name, Transform parent)
	{
		Animator animator = Go(name, parent).AddComponent<Animator>();
		NewImage(animator.gameObject);
		return animator;
	}

	/// <summary>
	/// The RectTransform is added before the image, and Draggable is told not to send the piece
	/// back.
	/// </summary>
	static GameObject Money(string name, AOType type)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		Draggable(go, type, false);
		return Host.MakePrefab(go);
	}

	// The counter: the tool scroll with two slots at (462|562, 100), the box at (512, 450), four
	// flap hold zones, tape spots at (300|700, 650), the till at (512, 600) with seven cash places
	// at (200..800, 250), the card at (850, 150) and its machine at (850, 450) with a nine-key pad.
	static Shop LoadShop(Func<Shop, CustomersBaseState> first, bool cardPayment = true, bool cashPayment = true)
	{
		// Tool configs are made before the builder so the test keeps the references the slots
		// show.
		Shop s = new Shop();
		s.tissue = Tool<ToolConfigStaticCustomer>(AOType.TISSUE_PAPER);
		s.gift = Tool<ToolConfigStaticCustomer>(AOType.GIFT_PAPER);
		s.tape = Tool<ToolConfigStaticCustomer>(AOType.ADHESIVE_TAP);
		s.ribbon = Tool<ToolConfigStaticCustomer>(AOType.RIBBON);
		Load(ScenesDefinitions.SCENE_CUSTOMERS, () =>
		{
			PixelCamera();
			GameObject root = Go("Customers", null, active: false);
			s.scene = With<CustomersScene>(root);
			s.scene.winPrefab = Host.MakePrefab(new GameObject("Win"));
			s.scene.canvasEndScenePlaceholder = Go("End", root.transform).transform;
			SceneAudio(root.transform, AudioGroupConst.AUDIOGROUP_CUSTOMERS_LAYERED, "Customers_Pay", "Card_Ok", "Card_Error", "Coin", "Bill");

			CustomersSetup setup = With<CustomersSetup>(Go("Setup", root.transform));
			setup.sceneRef = s.scene;
			s.scene.dynamicSetup = setup;
			RectTransform view = Go("Scroll", root.transform, 512, 100).AddComponent<RectTransform>();
			view.sizeDelta = new Vector2(200, 100);
			ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
			scroll.vertical = false;
			scroll.content = Go("Content", view, 512, 100).AddComponent<RectTransform>();
			for (int i = 0; i < 2; i++)
			{
				GameObject slot = Go("Slot" + i, scroll.content, 462 + 100 * i, 100);
				slot.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
				s.tools[i] = Draggable(slot, AOType.NONE);
			}
			view.gameObject.AddComponent<Animator>();
			// initializeOnStart is off, so the scroll is not filled by its own start; its sprite
			// and tool lists start empty.
			setup.toolScroll = view.gameObject.AddComponent<InfiniteScrollToolSwap>();
			setup.toolScroll.initializeOnStart = false;
			setup.toolScroll.spriteList = new List<Sprite>();
			setup.toolScroll.toolConfigList = new List<ToolConfigStatic>();
			// Each group lists its tool twice, so both slots show the same tool; e.g. gift paper
			// is dragged from slot 1.
			setup.toolGroupConfig.toolConfigGroupList = new List<ToolConfigStaticGroup>
			{
				Group("Tissue_Paper", s.tissue, s.tissue), Group("Gift_Paper", s.gift, s.gift),
				Group("Adhesive_Tap", s.tape, s.tape), Group("Ribbon", s.ribbon, s.ribbon)
			};
			setup.cashMachine = Animated("CashMachine", root.transform).gameObject;
			setup.cardMachine = Animated("CardMachine", root.transform).gameObject;

			Transform states = Go("States", root.transform).transform;
			InitialState initial = With<InitialState>(Go("Initial", states));
			initial.stateId = "Initial";
			initial.Hands = Animated("Hands", root.transform);
			initial.itemComprado = Animated("Item", root.transform);
			initial.Box = Animated("BoxEntry", root.transform);
			s.hands = initial.Hands.gameObject;
			RandomHandsMaterial skin = With<RandomHandsMaterial>(Go("Skin", root.transform));
			skin.hands.Add(s.hands);
			s.skins = skin.materials = new List<Material> { new Material(Shader.Find("UI/Default")), new Material(Shader.Find("UI/Default")) };
			s.tissueState = PaperState<TissuePaperState>(states, "Tissue_Paper");
			s.tissueState.product = Animated("Product", root.transform).gameObject;
			s.giftState = PaperState<GiftPaperState>(states, "Gift_Paper");
			s.giftState.boxcover = Animated("BoxCover", root.transform).gameObject;
			s.giftState.box = Animated("Box", root.transform).gameObject;
			s.giftState.tissuePaperOpen = s.giftState.tissuePaperClose = Animated("Tissue", root.transform).gameObject;
			AdhesiveTapState tapeState = With<AdhesiveTapState>(Go("Adhesive_Tap", states));
			tapeState.stateId = "Adhesive_Tap";
			tapeState.firstPlace = Go("TapeSpots", root.transform, active: false);
			s.ribbonState = PaperState<RibbonState>(states, "Ribbon");
			s.ribbonState.ribbonFinal = Go("RibbonFinal", root.transform, active: false);
			NewImage(s.ribbonState.ribbonFinal);
			s.cash = With<CashState>(Go("Cash", states));
			s.cash.stateId = "Cash";
			s.card = With<CreditCardState>(Go("CreditCard", states));
			s.card.stateId = "CreditCard";
			FinishCustomersState finish = With<FinishCustomersState>(Go("Finish", states));
			finish.stateId = "Finish";
			// One second in the finish state before the game is won.
			finish.timeToWinGame = 1f;
			finish.bolsa = Animated("Bag", root.transform).gameObject;
			// The paper steps run initial, tissue, gift, tape, ribbon; the ribbon has no next
			// state and hands over to a payment state listed below, each of which leads to finish.
			initial.nextStateCustomers = s.tissueState;
			s.tissueState.nextStateCustomers = s.giftState;
			s.giftState.nextStateCustomers = tapeState;
			tapeState.nextStateCustomers = s.ribbonState;
			s.cash.nextStateCustomers = s.card.nextStateCustomers = finish;
			// The payment that follows the ribbon is picked from Estados; the flags can leave out
			// cash or card.
			TargetPaymentStateCustomers payment = With<TargetPaymentStateCustomers>(s.ribbonState.gameObject);
			if (cashPayment) payment.Estados.Add(s.cash);
			if (cardPayment) payment.Estados.Add(s.card);

			CustomersStatesSetup progress = With<CustomersStatesSetup>(Go("Progress", root.transform));
			// The box, 200 wide at (512, 450), takes tissue, gift and ribbon.
			CustomersDraggableActionZone box = Zone<CustomersDraggableActionZone>(Go("Box", root.transform, 512, 450), ActionMode.OBJECT_HOLD, 200, AOType.TISSUE_PAPER, AOType.GIFT_PAPER, AOType.RIBBON);
			box.sceneSetup = progress;
			box.ribbonFinal = s.ribbonState.ribbonFinal;
			box.scriptParticulas = Particles(box.gameObject);
			s.box = box.transform;
			ActionZoneType[] sides = { ActionZoneType.UP, ActionZoneType.DOWN, ActionZoneType.LEFT, ActionZoneType.RIGTH };
			foreach (ActionZoneType side in sides)
			{
				CustomersHumanHoldZone flap = With<CustomersHumanHoldZone>(Go("Hold" + side, root.transform, active: false));
				flap.actionMode = ActionMode.HUMAN_HOLD;
				flap.ActionZoneSide = side;
				s.scene.HumanZones.Add(flap.gameObject);
				s.flaps.Add(flap.transform);
			}
			// The three paper steps share the four hold zones as progress targets, and the tape
			// step uses the two tape spots.
			progress.Tissue_Paper = progress.Gift_Paper = progress.Ribbon = s.flaps;
			for (int i = 0; i < 2; i++)
			{
				// Tape spots sit under the inactive TapeSpots parent at (300, 650) and (700, 650).
				CustomersDraggableAdhesiveZone spot = Zone<CustomersDraggableAdhesiveZone>(Go("Tape" + i, tapeState.firstPlace.transform, 300 + 400 * i, 650), ActionMode.OBJECT_HOLD, 100, AOType.ADHESIVE_TAP);
				NewImage(spot.gameObject);
				spot.scriptParticulas = Particles(spot.gameObject);
				s.tapeSpots.Add(spot.transform);
			}
			progress.Adhesive_Tap = s.tapeSpots;

			// Payment by cash: the notes and coins come in on the cash tray.
			s.cash.fullScroll = s.card.fullScroll = view.gameObject;
			s.cash.cash = Animated("CashTray", root.transform).gameObject;
			s.cash.hand = s.card.hand = Animated("PayHand", root.transform).gameObject;
			// RandomCash puts a money prefab under each of the seven places, as the cash test
			// counts.
			RandomCash random = With<RandomCash>(s.cash.cash);
			random.Coins = new List<GameObject> { Money("Gold", AOType.GOLD_COIN), Money("Silver", AOType.SILVER_COIN) };
			random.Bills = new List<GameObject> { Money("Green", AOType.GREEN_BILL), Money("Red", AOType.RED_BILL) };
			random.CashTypes = random.Coins.Concat(random.Bills).ToList();
			for (int i = 0; i < 7; i++)
			{
				GameObject place = Go("Place" + i, s.cash.cash.transform, 200 + 100 * i, 250);
				place.AddComponent<RectTransform>();
				random.placeHolders.Add(place);
				s.placeholders.Add(place.transform);
			}
			// A separate list, so progress and the cash tray do not share one.
			progress.Cash = new List<Transform>(s.placeholders);
			s.till = Zone<CustomersDraggableCashZone>(Go("Till", root.transform, 512, 600), ActionMode.OBJECT_TAP, 150, AOType.GOLD_COIN, AOType.SILVER_COIN, AOType.GREEN_BILL, AOType.RED_BILL);
			s.till.idSoundCoins = "Coin";
			s.till.idSoundBills = "Bill";
			for (int i = 0; i < 7; i++)
			{
				// Seven paid places start hidden; the cash test expects the list empty once all
				// seven pieces are in.
				s.till.cashPlace.Add(Go("Paid" + i, s.till.transform, active: false));
			}

			// Payment by card: the card goes into the machine, then the PIN is typed on the pad.
			ActionObjectDrag creditCard = Draggable(Go("Card", Go("CardHolder", root.transform).transform, 850, 150), AOType.CREDIT_CARD);
			creditCard.gameObject.AddComponent<Animator>();
			s.card.card = creditCard.gameObject;
			s.cardZone = Zone<CustomersDraggableCardZone>(Go("CardSlot", root.transform, 850, 450), ActionMode.OBJECT_HOLD, 100, AOType.CREDIT_CARD);
			s.cardZone.card = creditCard.gameObject;
			s.cardZone.PayHand = s.card.hand.GetComponent<Animator>();
			// The card waits under CardHolder at (850, 150); dropped in the slot, it moves under
			// CardIn.
			s.cardZone.cardPlaceholder = Go("CardIn", s.cardZone.transform, 850, 480).transform;
			s.pad = With<CreditCardPadController>(Go("Pad", root.transform));
			s.cardZone.padController = s.pad;
			s.pad.card = creditCard.gameObject;
			s.pad.actionZone = s.cardZone;
			// Keys 1 to 9 are named by their digit; key is declared inside the loop, so each
			// listener sends its own key's name, and numbersImages[d − 1] is that digit's image.
			for (int d = 1; d <= 9; d++)
			{
				GameObject key = Go(d.ToString(), s.pad.transform);
				key.AddComponent<Animator>();
				ButtonAudioBase button = key.AddComponent<ButtonAudioBase>();
				button.onClick.AddListener(() => s.pad.touchNumber(key.name));
				s.pad.numbers.Add(key);
				s.pad.numbersImages.Add(NewSprite());
			}
			for (int i = 0; i < 4; i++)
			{
				// Four screen digits, one per PIN digit.
				s.pad.numbersScreen.Add(NewImage(Go("Digit" + i, s.pad.transform)));
			}

			// The first callback can return a state to start at; null starts at the initial state.
			s.scene.initState = first(s) ?? initial;
			root.SetActive(true);
		});
		return s;
	}

	// Holds each flap side until it folds, letting its close play out.
	static void FoldFlaps(Shop s)
	{
		foreach (Transform flap in s.flaps)
		{
			// Each flap, in the order up, down, left, right, is held 0.6 s, released, and given
			// 0.5 s for its close animation.
			Host.PointerDown(flap.gameObject, Vector2.zero);
			Host.Step(0.1f, 6);
			Host.PointerUp(flap.gameObject, Vector2.zero);
			Host.Step(0.1f, 5);
		}
	}

	static void AssertFlapsFolded(CustomersBaseState state, Material paper)
	{
		// A folded flap is moved under finishPlace, shows the paper's material and fistImage, and
		// sits in its close state.
		foreach (GameObject flap in new[] { state.upImage, state.downImage, state.leftImage, state.rigthImage })
		{
			Assert.Same(state.finishPlace.transform, flap.transform.parent);
			Assert.Same(paper, flap.GetComponent<Image>().material);
			Assert.Same(state.fistImage, flap.GetComponent<Image>().sprite);
			Assert.True(flap.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("close"));
		}
	}

	[Fact]
	public void BoughtItemIsWrappedInTissueGiftPaperTapeAndRibbonThenTheCustomerPays()
	{
		Shop s = LoadShop(shop => null);
		// The hands get one of the two skin materials.
		Assert.Contains(s.hands.GetComponent<Image>().material, s.skins);
		// The initial state hands over to tissue within a second.
		Assert.True(Host.RunUntil(() => s.scene.currentState == s.tissueState, 1f));

		Settle();
		Assert.Same(s.tissue, s.tools[0].data);
		// Dropping tissue on the box shows all four flaps and paints the paper base.
		DragTo(s.tools[0], s.box.position);
		Assert.True(s.flaps.All(f => f.gameObject.activeSelf));
		Assert.Same(s.tissue.material, s.tissueState.PaperBase.GetComponent<Image>().material);
		FoldFlaps(s);
		AssertFlapsFolded(s.tissueState, s.tissue.material);
		Assert.Same(s.giftState, s.scene.currentState);
		// Once folded, the flaps are hidden again for the next paper.
		Assert.False(s.flaps.Any(f => f.gameObject.activeSelf));

		Settle();
		// Slot 1 holds the same gift paper as slot 0.
		DragTo(s.tools[1], s.box.position);
		FoldFlaps(s);
		AssertFlapsFolded(s.giftState, s.gift.material);
		Assert.IsType<AdhesiveTapState>(s.scene.currentState);

		Settle();
		Assert.Same(s.tape, s.tools[0].data);
		// Tape is dragged from slot 0 onto each spot in turn, and each spot takes the tape's
		// material.
		foreach (Transform spot in s.tapeSpots)
		{
			DragTo(s.tools[0], spot.position);
			Assert.Same(s.tape.material, spot.GetComponent<Image>().material);
		}
		Assert.Same(s.ribbonState, s.scene.currentState);

		Settle();
		DragTo(s.tools[0], s.box.position);
		FoldFlaps(s);
		AssertFlapsFolded(s.ribbonState, s.ribbon.material);
		// The ribbon shows the final ribbon in its material, plays the pay cue and hands over to
		// cash or card.
		Assert.True(s.ribbonState.ribbonFinal.activeSelf);
		Assert.Same(s.ribbon.material, s.ribbonState.ribbonFinal.GetComponent<Image>().material);
		Assert.True(Playing("Customers_Pay"));
		Assert.Contains(s.scene.currentState, new SceneStateBase[] { s.cash, s.card });
		// Five objectives, starting with the initial state; payment is not yet reported.
		Assert.Equal(new[] { "Initial", "Tissue_Paper", "Gift_Paper", "Adhesive_Tap", "Ribbon" }, Objectives());
		Assert.Equal(4, LayersOn(s.scene));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CashPaymentEndsWhenEveryCoinAndBillIsOnTheTillThenTheSceneIsWon()
	{
		// Starts straight at the cash state.
		Shop s = LoadShop(shop => shop.cash);
		Settle();
		// After settling, each place holds one money piece.
		List<ActionObjectDrag> money = s.placeholders.Select(p => p.GetComponentInChildren<ActionObjectDrag>()).ToList();
		Assert.Equal(7, money.Count(m => m != null));

		foreach (ActionObjectDrag piece in money)
		{
			// The state stays cash until the last piece is in, and each dropped piece is
			// deactivated.
			Assert.IsType<CashState>(s.scene.currentState);
			DragTo(piece, s.till.transform.position);
			Assert.False(piece.gameObject.activeSelf);
		}
		Assert.True(s.till.cashPlace.Count == 0);
		Assert.IsType<FinishCustomersState>(s.scene.currentState);
		// Only the cash state is reported, so the end event carries 1.
		AssertWonAndGoesHome(s.scene, ScenesDefinitions.SCENE_CUSTOMERS, 1);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CardPaymentTakesTheShownPinKeyByKeyRefusingAWrongKeyThenTheSceneIsWon()
	{
		Shop s = LoadShop(shop => shop.card);
		Settle();
		// The card's ActionObject is the drag component built for it; dropped on the slot, it
		// moves under CardIn and the first PIN key shines.
		DragTo((ActionObjectDrag)s.cardZone.card.GetComponent<ActionObject>(), s.cardZone.transform.position);
		Assert.Same(s.cardZone.cardPlaceholder, s.cardZone.card.transform.parent);
		List<int> pin = s.pad.numbersSequence;
		Assert.True(s.pad.numbers[pin[0] - 1].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("shine"));

		// Trace: a PIN starting with 9 gives 1, and one starting with 3 gives 4; the result is
		// always a different key from 1 to 9.
		int wrong = pin[0] % 9 + 1;
		Host.Click(s.pad.numbers[wrong - 1]);
		Assert.True(Playing("Card_Error"));
		// A wrong key plays Card_Error and leaves the first screen digit without that key's image.
		Assert.NotSame(s.pad.numbersImages[wrong - 1], s.pad.numbersScreen[0].sprite);

		for (int i = 0; i < 4; i++)
		{
			Host.Click(s.pad.numbers[pin[i] - 1]);
			Assert.Same(s.pad.numbersImages[pin[i] - 1], s.pad.numbersScreen[i].sprite);
		}
		Assert.True(Playing("Card_Ok"));
		// Four cash events are recorded, and the keys' buttons are turned off.
		Assert.Equal(4, GameAnalytics.Sent.Count(e => e.StartsWith("design:cash:")));
		Assert.False(s.pad.numbers[0].GetComponent<ButtonAudioBase>().enabled);
		// The finish state follows within a second.
		Assert.True(Host.RunUntil(() => s.scene.currentState is FinishCustomersState, 1f));
		AssertWonAndGoesHome(s.scene, ScenesDefinitions.SCENE_CUSTOMERS, 1);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheTwoBillPlacesOfTheCashTrayNeverBothGetTheFirstBill()
	{
		// Forty trays of seven places share the same coin and bill prefabs; one frame lets each
		// fill its places.
		List<RandomCash> trays = new List<RandomCash>();
		Load(ScenesDefinitions.SCENE_CUSTOMERS, () =>
		{
			GameObject root = Go("Customers", null, active: false);
			root.AddComponent<CustomersScene>();
			List<GameObject> coins = new List<GameObject> { Money("Gold", AOType.GOLD_COIN), Money("Silver", AOType.SILVER_COIN) };
			List<GameObject> bills = new List<GameObject> { Money("Green", AOType.GREEN_BILL), Money("Red", AOType.RED_BILL) };
			for (int t = 0; t < 40; t++)
			{
				RandomCash random = With<RandomCash>(Go("CashTray", root.transform));
				random.Coins = coins;
				random.Bills = bills;
				random.CashTypes = coins.Concat(bills).ToList();
				for (int i = 0; i < 7; i++)
				{
					Go("Place" + i, random.transform).AddComponent<RectTransform>();
				}
				// placeHolders follow child order, so places 0 and 1 are the first two children,
				// which the test reads as the bill places.
				random.placeHolders = random.transform.Cast<Transform>().Select(p => p.gameObject).ToList();
				trays.Add(random);
			}
			root.SetActive(true);
		});
		Host.Step();

		foreach (RandomCash tray in trays)
		{
			AOType[] bills = Enumerable.Range(0, 2).Select(i => tray.transform.GetChild(i).GetComponentInChildren<ActionObject>().actionObjectType).ToArray();
			Assert.All(bills, b => Assert.Contains(b, new[] { AOType.GREEN_BILL, AOType.RED_BILL }));
			// Two bills of either kind, but never two green ones, in each of the forty trays.
			Assert.NotEqual(new[] { AOType.GREEN_BILL, AOType.GREEN_BILL }, bills);
		}
	}

	[Fact]
	public void PinsHaveFourDigitsFromOneToNineAndNoDigitEqualToTheOneBeforeIt()
	{
		// Sixty pads built in one scene; each has its PIN by the time Load returns.
		List<CreditCardPadController> pads = new List<CreditCardPadController>();
		Load(ScenesDefinitions.SCENE_CUSTOMERS, () =>
		{
			GameObject root = Go("Customers", null, active: false);
			root.AddComponent<CustomersScene>();
			for (int i = 0; i < 60; i++)
			{
				pads.Add(With<CreditCardPadController>(Go("Pad", root.transform)));
			}
			root.SetActive(true);
		});

		foreach (CreditCardPadController pad in pads)
		{
			Assert.Equal(4, pad.numbersSequence.Count);
			Assert.All(pad.numbersSequence, d => Assert.InRange(d, 1, 9));
			// Neighbouring digits differ, e.g. 3 3 never occurs, though 3 5 3 may.
			for (int i = 1; i < 4; i++)
			{
				Assert.NotEqual(pad.numbersSequence[i - 1], pad.numbersSequence[i]);
			}
		}
		// Across sixty PINs the first digit takes more than three values.
		Assert.True(pads.Select(p => p.numbersSequence[0]).Distinct().Count() > 3);
	}
}
