/*
 * Builds the dress-up scene, the photo session and the textured-wardrobe body from GameObjects and
 * components made in code. The tests then drive these through Host clicks, drags, pointer events
 * and timed frame steps, and assert on renderers, playing sounds, scroll slots, pop-ups and saved
 * gallery files. BuildDressUp creates the configs, the scene root with pop-ups and sounds, two
 * mannequins, the action zones and three scrolls, wires them through a DressUpSetup and adds the
 * photo session. LoadDressUp registers that builder for the dress-up scene, loads it through the
 * GameManager and returns a DressUpRoom whose references the tests use. Each test ends by
 * asserting Host recorded no exceptions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class DressUpTests : GameTest
{
	/// <summary>
	/// Creates a new named GameObject, parents it under parent and returns the component of type T
	/// added to it. SetParent here keeps the object's world position, so a child made under a moved
	/// parent does not sit at its local origin.
	/// </summary>
	static T Child<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Unlike the unnamed base overload, this one names the sprite. Shown reports zones by sprite
	/// name, so Garment("Top", ...) gives a renderer that reads "Top".
	/// </summary>
	static Sprite NewSprite(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	// ---- the dress-up scene (J14) ----

	static readonly PuppetZone[] Zones = { PuppetZone.CAMI_CUERPO_UP, PuppetZone.FALDA_CADERA, PuppetZone.PANTALON_CADERA, PuppetZone.BROWS };
	/// <summary>
	/// Puppet builds one renderer per entry of Zones and one hair object per entry of Hairs, in
	/// array order. So puppetZoneList[0] is CAMI_CUERPO_UP and [1] is FALDA_CADERA, and
	/// hairZoneList[0] is HAIR_PROBADOR and [1] is HAIR_PUNTO; the tests index them that way.
	/// </summary>
	static readonly HairVariant[] Hairs = { HairVariant.HAIR_PROBADOR, HairVariant.HAIR_PUNTO };

	/// <summary>
	/// Every config made here gets an icon sprite named id + "Icon" and a fresh UI/Default
	/// material.
	/// </summary>
	static T Config<T>(string id, ActionObjectDefinitions.ActionObjectType type) where T : ToolConfigStatic
	{
		T config = ScriptableObject.CreateInstance<T>();
		config.id = id;
		config.aoType = type;
		config.sprite = NewSprite(id + "Icon");
		config.material = new Material(Shader.Find("UI/Default"));
		return config;
	}

	/// <summary>
	/// A girl overrides only the BROWS zone, with a sprite named id + "Brows", and hides nothing;
	/// this is why choosing GirlB shows "GirlBBrows". Her skin material is a distinct instance, so
	/// the tests can compare it by reference.
	/// </summary>
	static GirlConfigStatic Girl(string id, PuppetType type, HairVariant hair)
	{
		GirlConfigStatic girl = Config<GirlConfigStatic>(id, ActionObjectDefinitions.ActionObjectType.GIRL);
		girl.puppetType = type;
		girl.hairVariant = hair;
		girl.skinMaterial = new Material(Shader.Find("Sprites/Default"));
		girl.zoneOverrideList = new List<GirlZoneConfig> { new GirlZoneConfig { zone = PuppetZone.BROWS, sprite = NewSprite(id + "Brows") } };
		girl.zoneDeactivateList = new List<PuppetZone>();
		return girl;
	}

	/// <summary>
	/// Every garment is typed BODY_LOWER, the one type the garment zone accepts. It overrides one
	/// zone with a sprite named id and deactivates the zones in hides; for example, Trousers covers
	/// PANTALON_CADERA and hides FALDA_CADERA, so the skirt vanishes when trousers go on.
	/// </summary>
	static GarmentConfigStatic Garment(string id, PuppetZone zone, params PuppetZone[] hides)
	{
		GarmentConfigStatic garment = Config<GarmentConfigStatic>(id, ActionObjectDefinitions.ActionObjectType.BODY_LOWER);
		garment.zoneOverrideList.Add(new GarmentZoneConfig { zone = zone, sprite = NewSprite(id) });
		garment.zoneDeactivateList.AddRange(hides);
		return garment;
	}

	/// <summary>
	/// The garment order becomes the order of the garments scroll's slots. Winter lists Trousers
	/// first, which is why slot 0 holds the trousers after switching to it.
	/// </summary>
	static WardrobeConfigStatic Wardrobe(string id, params GarmentConfigStatic[] garments)
	{
		WardrobeConfigStatic wardrobe = Config<WardrobeConfigStatic>(id, ActionObjectDefinitions.ActionObjectType.WARDROBE);
		wardrobe.garmentList.AddRange(garments);
		return wardrobe;
	}

	// A mannequin: skin, one renderer per zone, the hair variants, a random pose and idle/target triggers.
	static PuppetSetup Puppet(Transform parent, string name)
	{
		// The mannequin is kept inactive while its components are added and filled, so nothing
		// wakes up half configured. It is returned still inactive; the caller decides which
		// mannequin to show.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent);
		go.AddComponent<Animator>();
		PuppetSetup puppet = go.AddComponent<PuppetSetup>();
		puppet.skinRendererList = new List<SpriteRenderer> { Child<SpriteRenderer>(go.transform, "Skin") };
		// Each zone's renderer is a child named after its zone, with no sprite until a garment or
		// girl sets one.
		puppet.puppetZoneList = Zones.Select(z => new PuppetZoneConfig { zone = z, zoneRenderer = Child<SpriteRenderer>(go.transform, z.ToString()) }).ToList();
		puppet.hairZoneList = Hairs.Select(h => new HairVariantConfig { hairVariant = h, gameObject = Child<Transform>(go.transform, h.ToString()).gameObject }).ToList();
		go.AddComponent<PlayRandomAnim>().stateNameArray = new[] { "Pose1", "Pose2" };
		// "Happy" is the target trigger; the first test expects that state after a garment drop.
		PlayRandomAnimTriggerIdleTarget triggers = go.AddComponent<PlayRandomAnimTriggerIdleTarget>();
		triggers.idleTriggerNameArray = new[] { "Idle" };
		triggers.targetTriggerNameArray = new[] { "Happy" };
		return puppet;
	}

	// A horizontal scroll with one slot per entry; each slot gets its components from the callback.
	static S Scroll<S>(Transform parent, string name, int slots, System.Action<GameObject> slot) where S : InfiniteScrollBase
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		// The viewport is 300 wide and slots are 100 wide at x = i * 100, so the two-slot scrolls
		// built here fit side by side: Slot0 sits at 0 and Slot1 at 100.
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 100f);
		ScrollRect scrollRect = go.AddComponent<ScrollRect>();
		scrollRect.content = Child<RectTransform>(go.transform, "Content");
		for (int i = 0; i < slots; i++)
		{
			RectTransform rect = Child<RectTransform>(scrollRect.content, "Slot" + i);
			rect.sizeDelta = new Vector2(100f, 100f);
			rect.localPosition = new Vector3(i * 100f, 0f, 0f);
			// Each slot gets an Image before the callback runs, so the wardrobe callback can take
			// it as its icon image.
			rect.gameObject.AddComponent<Image>();
			slot(rect.gameObject);
		}
		// The scroll component is added last on an already active object, so the content and all
		// slots exist when it wakes.
		return go.AddComponent<S>();
	}

	/// <summary>
	/// The source object and its clip are both named by id, so Heard() reports a sound under the
	/// same id the tests assert on.
	/// </summary>
	static PlayAudioId Sound(Transform parent, string id, string group)
	{
		PlayAudioId sound = Child<PlayAudioId>(parent, id);
		sound.audioId = id;
		sound.groupId = group;
		// Voice lines last 2 s (a voice is dropped while another plays), effects 10 s.
		sound.audioClip = AudioClip.Create(id, group == AudioGroupConst.AUDIOGROUP_VOICES ? 2000 : 10000, 1, 1000, false);
		return sound;
	}

	// What the AudioManager is playing now, by clip name.
	static List<string> Heard()
	{
		// Only sources still playing count. A 2 s voice drops out of the list two seconds after it
		// starts, and a 10 s effect stays in it much longer.
		return AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).ToList();
	}

	/// <summary>
	/// LoadDressUp hands an empty room to the scene builder. The builder runs only when the
	/// GameManager loads the scene, and it fills these references then.
	/// </summary>
	class DressUpRoom
	{
		public DressUpMainActionZone main;
		public PuppetSetup front, side;
		public GarmentActionZone garmentZone;
		public GirlConfigStatic girlA;
		public GarmentConfigStatic trousers;
		public InfiniteScrollToolSwap girls, garments;
		public InfiniteScrollToolSwapSelection wardrobes;
		public ActionObjectTap camera;
		public BaseRaycaster ui;
		public PhotoSessionManager photo;
		public PopUpsManager popUps;
	}

	/// <summary>
	/// The controller type must have a public field named mensaje. It is set by reflection to a
	/// child Text, and the photo-error test reads that text. The layer stays inactive and is handed
	/// to Host.MakePrefab.
	/// </summary>
	static PopUpLayer PopUpPrefab(string name, System.Type controller)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<RectTransform>();
		go.AddComponent<CanvasGroup>();
		PopUpLayer layer = go.AddComponent<PopUpLayer>();
		Component c = go.AddComponent(controller);
		controller.GetField("mensaje").SetValue(c, Child<Text>(go.transform, "Text"));
		Host.MakePrefab(go);
		return layer;
	}

	/// <summary>
	/// The manager is built inactive so that mainLayer, placeholder and both groups are assigned
	/// before it wakes; it is activated only at the end.
	/// </summary>
	static PopUpsManager PopUps(Transform parent)
	{
		GameObject go = new GameObject("PopUps");
		go.SetActive(false);
		go.transform.SetParent(parent);
		PopUpsManager manager = go.AddComponent<PopUpsManager>();
		manager.mainLayer = Child<CanvasGroup>(go.transform, "MainLayer").gameObject.AddComponent<PopUpLayer>();
		// The main layer gets a back link to the manager that owns it.
		manager.mainLayer.manager = manager;
		manager.placeholder = Child<RectTransform>(go.transform, "Placeholder");
		// Two groups, each holding one prefab with the layer below disabled: photo confirmation
		// uses PopUpPhotoController and generic info uses PopUpGenericInfoController.
		foreach (KeyValuePair<string, System.Type> p in new Dictionary<string, System.Type> {
			{ PopUpsDefinitions.POPUP_PHOTO_CONFIRMATION, typeof(PopUpPhotoController) },
			{ PopUpsDefinitions.POPUP_GENERIC_INFO, typeof(PopUpGenericInfoController) } })
		{
			PopUpGroupAsset group = ScriptableObject.CreateInstance<PopUpGroupAsset>();
			group.id = p.Key;
			group.prefab.Add(new PopUpGroupData { popupPrefab = PopUpPrefab(p.Key, p.Value), below = PopUpBlock.DISABLED });
			manager.popUps.Add(group);
		}
		go.SetActive(true);
		return manager;
	}

	static DressUpRoom BuildDressUp(DressUpRoom r)
	{
		// GirlA uses the front mannequin and GirlB the 3/4 one, so switching girls swaps which
		// mannequin is active.
		r.girlA = Girl("GirlA", PuppetType.MANIQUI_FRONT, HairVariant.HAIR_PROBADOR);
		GirlConfigStatic girlB = Girl("GirlB", PuppetType.MANIQUI_3_4, HairVariant.HAIR_PUNTO);
		GarmentConfigStatic top = Garment("Top", PuppetZone.CAMI_CUERPO_UP);
		r.trousers = Garment("Trousers", PuppetZone.PANTALON_CADERA, PuppetZone.FALDA_CADERA);
		// Summer is the default wardrobe, so the scene opens with Top and Skirt on. The Skirt
		// hides PANTALON_CADERA, mirroring how the Trousers hide FALDA_CADERA.
		WardrobeConfigStatic summer = Wardrobe("Summer", top, Garment("Skirt", PuppetZone.FALDA_CADERA, PuppetZone.PANTALON_CADERA));
		WardrobeConfigStatic winter = Wardrobe("Winter", r.trousers, top);

		// Creates the analytics manager and asserts it is the instance AnalyticsManager returns.
		BuildAnalytics();

		DressUpScene scene = new GameObject("DressUp").AddComponent<DressUpScene>();
		Transform root = scene.transform;
		// The tests read this raycaster's enabled flag. They expect it false during a curtain, a
		// scroll swap or a photo, and true again afterwards.
		r.ui = Child<BaseRaycaster>(root, "Canvas");
		r.popUps = PopUps(root);
		// The five sounds are children of the per-scene audio object; two are voices and three are
		// effects.
		Transform audio = Child<AudioManagerPerScene>(root, "Audio").transform;
		Sound(audio, "Voice_Dressup_Init", AudioGroupConst.AUDIOGROUP_VOICES);
		Sound(audio, "Voice_Dressup_Generic", AudioGroupConst.AUDIOGROUP_VOICES);
		Sound(audio, "OnDragGarment", "SFX");
		Sound(audio, "Dress_Up_Item_Drop", "SFX");
		Sound(audio, "OnPuppetZoneClear", "SFX");

		// The mannequins live under a separate root, not the scene object, and the photo session
		// later uses that root as its main object.
		Transform puppets = new GameObject("Puppets").transform;
		r.front = Puppet(puppets, "Front");
		r.side = Puppet(puppets, "ThreeQuarter");
		// Only the 3/4 mannequin can clear zones. A mouse-up on its "Legs" child clears both hip
		// zones at once.
		PuppetZoneClear clear = Child<PuppetZoneClear>(r.side.transform, "Legs");
		clear.puppetSetup = r.side;
		clear.puppetZones = new List<PuppetZone> { PuppetZone.FALDA_CADERA, PuppetZone.PANTALON_CADERA };
		// Only the front mannequin starts active; the 3/4 one appears only once a 3/4 girl is
		// chosen.
		r.front.gameObject.SetActive(true);

		r.main = Child<DressUpMainActionZone>(root, "MainZone");
		// The main zone maps a girl's puppetType to the mannequin object it shows.
		r.main.puppetsConfig = new[] {
			new PuppetTypeConfig { puppetType = PuppetType.MANIQUI_FRONT, puppet = r.front.gameObject },
			new PuppetTypeConfig { puppetType = PuppetType.MANIQUI_3_4, puppet = r.side.gameObject } };
		r.main.puppetSetup = r.front;
		r.main.curtain = Child<Animator>(root, "Curtain").gameObject;

		r.garmentZone = Child<GarmentActionZone>(puppets, "GarmentZone");
		r.garmentZone.mainActionZone = r.main;
		r.garmentZone.allowedActionObjectTypes.Add(ActionObjectDefinitions.ActionObjectType.BODY_LOWER);
		// The particles do not play on start, so isPlaying after a drop shows the drop started
		// them.
		r.garmentZone.particles = r.garmentZone.gameObject.AddComponent<ParticlesController>();
		r.garmentZone.particles.playOnStart = false;
		r.garmentZone.particles.particles = r.garmentZone.gameObject.AddComponent<ParticleSystem>();

		// Typed as ActionZone so the lambdas below can assign it as tapTarget. The girl slots, the
		// wardrobe slots and the camera button all report taps to the main zone.
		ActionZone main = r.main;
		r.girls = Scroll<InfiniteScrollToolSwap>(root, "Girls", 2, s => s.AddComponent<ActionObjectTap>().tapTarget = main);
		// spriteList and toolConfigList run in the same order, so slot index 1 is GirlB.
		r.girls.spriteList = new List<Sprite> { r.girlA.sprite, girlB.sprite };
		r.girls.toolConfigList = new List<ToolConfigStatic> { r.girlA, girlB };
		// Each garment slot drags with the scroll content as its parent. Both lists start empty;
		// the first test expects them filled from the default wardrobe once the scene starts, for
		// example slot 1 holds Skirt.
		r.garments = Scroll<InfiniteScrollToolSwap>(root, "Garments", 2, s => s.AddComponent<ActionObjectDrag>().parent = s.transform.parent);
		// The first test expects this Animator in state "DoIn" after a wardrobe switch.
		r.garments.gameObject.AddComponent<Animator>();
		r.garments.spriteList = new List<Sprite>();
		r.garments.toolConfigList = new List<ToolConfigStatic>();
		r.wardrobes = Scroll<InfiniteScrollToolSwapSelection>(root, "Wardrobes", 2, s =>
		{
			InfScrollToolSwapElement element = s.AddComponent<InfScrollToolSwapElement>();
			element.iconImage = s.GetComponent<Image>();
			element.selectionImage = Child<Image>(s.transform, "Selection");
			// The same tap component serves as the element's action object and, after the cast, is
			// pointed at the main zone.
			element.actionObject = s.AddComponent<ActionObjectTap>();
			((ActionObjectTap)element.actionObject).tapTarget = main;
		});
		r.wardrobes.spriteList = new List<Sprite>();
		r.wardrobes.toolConfigList = new List<ToolConfigStatic>();
		r.camera = Child<ActionObjectTap>(root, "CameraButton");
		r.camera.actionObjectType = ActionObjectDefinitions.ActionObjectType.CAMERA_PHOTO;
		r.camera.tapTarget = main;

		// One setup serves the scene and the main zone: it knows the default girl and wardrobe,
		// every wardrobe, and all three scrolls.
		DressUpSetup setup = Child<DressUpSetup>(root, "Setup");
		setup.defaultGirl = r.girlA;
		setup.defaultGarmentConfig = summer;
		setup.wardrobeConfigList = new List<WardrobeConfigStatic> { summer, winter };
		setup.dressUpController = r.main;
		setup.girlsScroll = r.girls;
		setup.wardrobesScroll = r.wardrobes;
		setup.garmentsScroll = r.garments;
		r.main.dynamicSetup = setup;
		scene.dynamicSetup = setup;

		r.photo = BuildPhotoSession(puppets.gameObject);
		return r;
	}

	// Loads the dress-up scene through the GameManager; the GUI's pop-ups are the scene's.
	static DressUpRoom LoadDressUp()
	{
		// The audio manager is registered before loading, so the scene's sounds have somewhere to
		// play.
		AudioTests.RegisterAudioManager();
		DressUpRoom room = new DressUpRoom();
		Host.RegisterScene(ScenesDefinitions.SCENE_DRESSUP, () => BuildDressUp(room));
		SingletonGameObject<GameManager>.Instance.LoadLevel(ScenesDefinitions.SCENE_DRESSUP);
		// Waits up to 5 s until the dress-up level is both the loaded level and no longer loading.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == ScenesDefinitions.SCENE_DRESSUP && !SingletonGameObject<GameManager>.Instance.isLoading, 5f));
		// This is assigned only after the load, because room.popUps is set when the builder runs
		// during the load.
		SingletonGameObject<GUIControl>.Instance.popupManager = room.popUps;
		return room;
	}

	static string Shown(PuppetSetup puppet, PuppetZone zone)
	{
		// Single throws unless the zone appears exactly once; every entry in Zones is distinct. A
		// renderer that is inactive or has no sprite reads as null, as FALDA_CADERA does once the
		// trousers hide it.
		SpriteRenderer renderer = puppet.puppetZoneList.Single(z => z.zone == zone).zoneRenderer;
		return renderer.gameObject.activeSelf && renderer.sprite != null ? renderer.sprite.name : null;
	}

	static void Tap(ActionObject item)
	{
		Host.Click(item.gameObject);
	}

	[Fact]
	public void DressUpStartsDressedAndSwapsGirlsWardrobesGarmentsAndClearsZones()
	{
		DressUpRoom r = LoadDressUp();
		Assert.Equal("Top", Shown(r.front, PuppetZone.CAMI_CUERPO_UP));
		Assert.Equal("Skirt", Shown(r.front, PuppetZone.FALDA_CADERA));
		Assert.Same(r.girlA.skinMaterial, r.front.skinRendererList[0].material);
		Assert.True(r.front.hairZoneList[0].gameObject.activeSelf);
		Assert.Contains("Voice_Dressup_Init", Heard());
		// Summer lists Top then Skirt, so garment slot 1 carries the Skirt config.
		Assert.Equal("Skirt", ((ToolConfigStatic)r.garments.GetComponentsInChildren<ActionObject>()[1].data).id);

		// Another girl: behind the curtain the 3/4 mannequin takes over with the clothes on.
		Tap(r.girls.GetComponentsInChildren<ActionObject>()[1]);
		// Waits up to 2 s for the 3/4 mannequin to appear. The 25 steps of 0.1 s that follow add
		// 2.5 s so the switch can finish before the front mannequin is checked.
		Assert.True(Host.RunUntil(() => r.side.gameObject.activeSelf, 2f));
		Host.Step(0.1f, 25);
		Assert.False(r.front.gameObject.activeSelf);
		Assert.Equal("GirlBBrows", Shown(r.side, PuppetZone.BROWS));
		Assert.Equal("Skirt", Shown(r.side, PuppetZone.FALDA_CADERA));
		// Index 1 is HAIR_PUNTO, GirlB's hair; HAIR_PROBADOR is switched off.
		Assert.True(r.side.hairZoneList[1].gameObject.activeSelf);
		Assert.False(r.side.hairZoneList[0].gameObject.activeSelf);

		// Another wardrobe: highlighted, and the garments scroll goes out and comes back with its list.
		ActionObject winter = r.wardrobes.GetComponentsInChildren<ActionObject>()[1];
		Tap(winter);
		Assert.True(winter.GetComponent<InfScrollToolSwapElement>().selectionImage.enabled);
		Assert.False(r.wardrobes.GetComponentsInChildren<InfScrollToolSwapElement>()[0].selectionImage.enabled);
		// After 0.5 s the garments scroll is mid-swap, so UI input is expected off; the wait below
		// gives it up to 3 s to come back.
		Host.Step(0.1f, 5);
		Assert.False(r.ui.enabled);
		Assert.True(Host.RunUntil(() => r.ui.enabled, 3f));
		ActionObject trousers = r.garments.GetComponentsInChildren<ActionObject>()[0];
		Assert.Same(r.trousers, trousers.data);
		Assert.True(r.garments.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("DoIn"));

		// A garment dropped on the mannequin: trousers replace the skirt, with sounds, particles and a pose.
		r.garmentZone.ManageReleasedActionObject(trousers);
		Assert.Equal("Trousers", Shown(r.side, PuppetZone.PANTALON_CADERA));
		Assert.Null(Shown(r.side, PuppetZone.FALDA_CADERA));
		// All three sounds must still be playing: the 10 s effects easily are, and the 2 s voice
		// started at the drop.
		Assert.Subset(new HashSet<string> { "OnDragGarment", "Dress_Up_Item_Drop", "Voice_Dressup_Generic" }, new HashSet<string>(Heard()));
		Assert.True(r.garmentZone.particles.particles.isPlaying);
		Assert.True(r.side.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Happy"));

		// A tap on the legs takes them off.
		Host.MouseUp(r.side.GetComponentInChildren<PuppetZoneClear>().gameObject);
		Assert.Null(Shown(r.side, PuppetZone.PANTALON_CADERA));
		Assert.Equal("Top", Shown(r.side, PuppetZone.CAMI_CUERPO_UP));
		Assert.Contains("OnPuppetZoneClear", Heard());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ChangesAskedForDuringACurtainOrScrollChangeAreDropped()
	{
		// The second girl tap comes 0.3 s into the first change and must be ignored. After 3.3 s
		// in all, GirlB's 3/4 mannequin is still the one shown.
		DressUpRoom r = LoadDressUp();
		ActionObject[] girls = r.girls.GetComponentsInChildren<ActionObject>();
		Tap(girls[1]);
		Host.Step(0.1f, 3);
		Tap(girls[0]);
		Host.Step(0.1f, 30);
		Assert.True(r.side.gameObject.activeSelf);
		Assert.False(r.front.gameObject.activeSelf);

		ActionObject[] wardrobes = r.wardrobes.GetComponentsInChildren<ActionObject>();
		// The same holds for wardrobes: Summer tapped mid-swap is dropped, so Winter's trousers
		// stay in slot 0.
		Tap(wardrobes[1]);
		Host.Step(0.1f, 3);
		Tap(wardrobes[0]);
		Host.Step(0.1f, 30);
		Assert.Same(r.trousers, r.garments.GetComponentsInChildren<ActionObject>()[0].data);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AGarmentForAZoneTheMannequinLacksIsNotPutOnAtAll()
	{
		DressUpRoom r = LoadDressUp();
		// ZAPATO_DELANTE is not among the mannequin's zones. The expected result is that nothing
		// of the garment applies, not even its hiding of CAMI_CUERPO_UP, while the drop sound
		// still plays.
		GarmentConfigStatic shoes = Garment("Shoes", PuppetZone.ZAPATO_DELANTE, PuppetZone.CAMI_CUERPO_UP);
		ActionObject slot = r.garments.GetComponentsInChildren<ActionObject>()[0];
		slot.data = shoes;
		r.garmentZone.ManageReleasedActionObject(slot);
		Assert.Equal("Top", Shown(r.front, PuppetZone.CAMI_CUERPO_UP));
		Assert.Contains("Dress_Up_Item_Drop", Heard());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void APuppetTakesTheZonesOfAnotherThatHasNotStartedYet()
	{
		// Puppet returns inactive objects and neither is activated, so the copy runs before either
		// mannequin has started. It carries the sprite of zone 0 and the inactive state of zone 1.
		Transform puppets = new GameObject("Puppets").transform;
		PuppetSetup front = Puppet(puppets, "Front");
		PuppetSetup side = Puppet(puppets, "ThreeQuarter");
		front.puppetZoneList[0].zoneRenderer.sprite = NewSprite("Top");
		front.puppetZoneList[1].zoneRenderer.gameObject.SetActive(false);
		side.CopyPuppetZones(front);
		Assert.Equal("Top", Shown(side, PuppetZone.CAMI_CUERPO_UP));
		Assert.False(side.puppetZoneList[1].zoneRenderer.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// ---- the photo session (J15) ----

	// A shot camera under its manager, and a layer with a placeholder child so it is not empty.
	static CustomScreenShotManager ShotManager(string name, Vector3 position, Color background)
	{
		CustomScreenShotManager manager = new GameObject(name).AddComponent<CustomScreenShotManager>();
		// The two shot managers are placed at x = 100 and x = 200, apart from each other and from
		// the origin.
		manager.transform.position = position;
		manager.mainLayer = Child<ScreenShotLayer>(manager.transform, "Main");
		new GameObject("Placeholder").transform.SetParent(manager.mainLayer.transform);
		Camera camera = Child<Camera>(manager.transform, "Camera");
		// The device shot's red background is what the saved photo's first pixel is expected to
		// show.
		camera.backgroundColor = background;
		manager.cameraController = camera.gameObject.AddComponent<ScreenShotCameraController>();
		manager.cameraController.contentWorldScale = camera.gameObject.AddComponent<WorldScaler>();
		return manager;
	}

	// The photo session: the puppet, the flash, and the frame whose photo is rendered again for the gallery.
	static PhotoSessionManager BuildPhotoSession(GameObject puppet)
	{
		GameObject main = new GameObject("MainCamera");
		// Tagged so it counts as the scene's main camera.
		main.tag = "MainCamera";
		main.AddComponent<Camera>();

		PhotoSessionManager session = new GameObject("PhotoSession").AddComponent<PhotoSessionManager>();
		session.gameObject.tag = Tags.PHOTOSESSION_MANAGER;
		session.mainObject = puppet;
		// The saved file name starts with this prefix, as the gallery test's pattern requires.
		session.galleryScreenShotName = "DressUp";
		session.mainScreenShot = ShotManager("MainShot", new Vector3(100f, 0f, 0f), Color.black);
		session.deviceScreenShot = ShotManager("DeviceShot", new Vector3(200f, 0f, 0f), Color.red);

		session.screenShotLocator = new GameObject("Frame").AddComponent<ScreenShotLocatorManager>();
		// The collider makes the frame tappable, and a mouse-down on it ends the session. The
		// Photo renderer under Content is expected to get the 512-wide photo.
		session.screenShotLocator.gameObject.AddComponent<BoxCollider2D>();
		Transform content = new GameObject("Content").transform;
		content.SetParent(session.screenShotLocator.transform);
		Child<SpriteRenderer>(content, "Photo").gameObject.AddComponent<TextureSetter>();
		session.locatorAnimator = session.screenShotLocator.gameObject.AddComponent<Animator>();
		session.locatorAnimationDoInName = "Frame_DoIn";

		session.flashAnimator = new GameObject("Flash").AddComponent<Animator>();
		session.flashAnimtationDoOutName = "Flash_DoOut";
		// The same 0.5 s value is what the error test passes to StartPhotoSession.
		session.flashMinTime = 0.5f;
		return session;
	}

	[Fact]
	public void AShotCameraWithoutAWorldScalerStillFitsItsViewportToTheShot()
	{
		CustomScreenShotManager manager = ShotManager("Shot", Vector3.zero, Color.black);
		manager.cameraController.contentWorldScale = null;
		Host.Step();
		// A 512x512 shot on the 1024x768 screen: the viewport is three quarters wide, centred.
		Assert.Equal(new Rect(0.125f, 0f, 0.75f, 1f), manager.cameraController.GetComponent<Camera>().rect);
		Assert.Empty(Host.Exceptions);
	}

	static string[] Gallery(string dataPath)
	{
		string folder = Path.Combine(dataPath, "Gallery");
		// A gallery folder that does not exist yet reads as empty, so tests can poll the file
		// count before the first save.
		return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
	}

	[Fact]
	public void TheCameraAsksThenHidesTheUiSavesTheFramedPhotoAndATapOnTheFrameEndsTheSession()
	{
		DressUpRoom r = LoadDressUp();
		Tap(r.camera);
		// Tapping the camera sets the pop-up id at once, before the confirmation pop-up has been
		// created.
		Assert.Equal(InfoLocalizationDefs.PHOTO_CONFIRMATION, PopupIntermediateData.id);
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<PopUpPhotoController>() != null, 2f));
		Object.FindObjectOfType<PopUpPhotoController>().Confirm();
		Assert.True(Host.RunUntil(() => Gallery(dataPath).Length == 1, 5f));
		Assert.False(r.ui.enabled);

		string file = Path.GetFileName(Gallery(dataPath)[0]);
		// The pattern is the gallery prefix, two groups of three two-digit numbers separated by
		// dashes, and a .png extension.
		Assert.Matches(new Regex(@"^DressUp_\d\d-\d\d-\d\d_\d\d-\d\d-\d\d\.png$"), file);
		Texture2D saved = new Texture2D(2, 2);
		saved.LoadImage(File.ReadAllBytes(Gallery(dataPath)[0]));
		Assert.Equal(512, saved.width);
		Assert.Equal(512, saved.height);
		Assert.Equal(new Color32(255, 0, 0, 255), saved.GetPixels32()[0]);
		Assert.Equal(512, r.photo.screenShotLocator.GetComponentInChildren<SpriteRenderer>().sprite.texture.width);
		// After the shot the mannequin root is expected back at the origin, and the frame's
		// collider enabled so it can be tapped.
		Assert.Equal(Vector3.zero, r.photo.mainObject.transform.position);
		Assert.True(r.photo.screenShotLocator.GetComponent<BoxCollider2D>().enabled);

		Host.MouseDown(r.photo.screenShotLocator.gameObject);
		// At 0.8 s after the tap UI input is still off; by 1.1 s it is expected back on.
		Host.Step(0.1f, 8);
		Assert.False(r.ui.enabled);
		Host.Step(0.1f, 3);
		Assert.True(r.ui.enabled);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AGalleryThatRefusesThePhotoShowsThePhotoErrorPopUp()
	{
		// A plain file takes the name the gallery folder needs, so saving the photo fails.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "Gallery"), "not a folder");
		DressUpRoom r = LoadDressUp();
		// Starts the session directly, skipping the camera tap and confirmation.
		r.photo.StartPhotoSession(0.5f);
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<PopUpGenericInfoController>() != null, 5f));
		// One more frame lets the pop-up fill in its text before it is read.
		Host.Step();
		Assert.Equal(InfoLocalizationDefs.PHOTO_ERROR, PopupIntermediateData.id);
		Assert.Equal(LocalizationManager.getMessage(InfoLocalizationDefs.PHOTO_ERROR), Object.FindObjectOfType<PopUpGenericInfoController>().mensaje.text);
		Assert.Empty(Host.Exceptions);
	}

	// ---- the textured-wardrobe prototype (J21) ----

	static readonly string[] Parts = { "left", "right", "chest", "belly", "legs" };

	static Image Part(Transform parent, string name)
	{
		// Each part gets its own material instance, so each part's tint can be checked on its own.
		Image image = Child<Image>(parent, name);
		image.material = new Material(Shader.Find("UI/Default"));
		return image;
	}

	// The prototype's body (five Images) at screen (512, 500) and, at (512, 100), a wardrobe
	// object whose textures are in Resources.
	static WardrobeActionZone BuildWardrobe(out WardrobeActionObject garment)
	{
		foreach (string part in Parts)
		{
			// The five part textures are registered under Wardrobe/<part>, the same paths the
			// garment's file names and the test's Resources.Load use.
			Host.RegisterResource("Wardrobe/" + part, new Texture2D(4, 4));
		}
		// With screen pixels mapped 1:1 onto world units, the body's 200x200 collider at (512,
		// 500) covers y 400 to 600. A release at y 500 lands on it, while the start at y 100 and
		// the release at y 750 do not.
		PixelCamera();
		GameObject body = new GameObject("Body");
		body.transform.position = new Vector3(512f, 500f, 0f);
		body.AddComponent<BoxCollider2D>().size = new Vector2(200f, 200f);
		WardrobeActionZone zone = body.AddComponent<WardrobeActionZone>();
		zone.gameObject.AddComponent<TextureAsyncLoader>();
		zone.allowedActionObjectTypes.Add(ActionObjectDefinitions.ActionObjectType.WARDROBE);
		zone.left = Part(zone.transform, "Left");
		zone.right = Part(zone.transform, "Right");
		zone.chest = Part(zone.transform, "Chest");
		zone.belly = Part(zone.transform, "Belly");
		zone.legs = Part(zone.transform, "Legs");

		GameObject go = new GameObject("Garment");
		go.transform.position = new Vector3(512f, 100f, 0f);
		// The garment is kept inactive while configured, then activated. One Step runs its first
		// frame before the tests touch it.
		go.SetActive(false);
		go.AddComponent<Image>().sprite = NewSprite("Icon");
		go.AddComponent<Colorize>().colorConfiguration = new ColorConfiguration { h = 120f, s = 100f, l = 0f, contrast = 0.5f };
		garment = go.AddComponent<WardrobeActionObject>();
		garment.actionObjectType = ActionObjectDefinitions.ActionObjectType.WARDROBE;
		garment.textureLoader = go.AddComponent<TextureAsyncLoader>();
		garment.leftFileName = "Wardrobe/left";
		garment.rightFileName = "Wardrobe/right";
		garment.chestFileName = "Wardrobe/chest";
		garment.bellyFileName = "Wardrobe/belly";
		garment.legsFileName = "Wardrobe/legs";
		// Dragging is vertical only, and every drag in these tests runs straight up along x = 512.
		garment.dragAllowDirection = DragDefinitions.MovementDirection.VERTICAL;
		go.SetActive(true);
		Host.Step();
		return zone;
	}

	[Fact]
	public void ADraggedWardrobeDroppedOnTheBodyDressesItsFivePartsWithTheTint()
	{
		WardrobeActionObject garment;
		WardrobeActionZone zone = BuildWardrobe(out garment);
		// DragObject leaves the finger down on the body; the release follows there. Ten steps at
		// 30 fps give the loads a third of a second.
		DragObject(garment.gameObject, new Vector2(512f, 100f), new Vector2(512f, 500f));
		Host.PointerUp(garment.gameObject, new Vector2(512f, 500f));
		Host.Step(1f / 30f, 10);

		Image[] parts = { zone.left, zone.right, zone.chest, zone.belly, zone.legs };
		for (int i = 0; i < parts.Length; i++)
		{
			Assert.Same(Resources.Load("Wardrobe/" + Parts[i]), parts[i].sprite.texture);
			// These are the _HSL and _Contrast values expected on each part's material for this
			// colour configuration.
			Assert.Equal(new Color(0f, 1f, 0f, 1f), parts[i].material.GetColor("_HSL"));
			Assert.Equal(0.5f, parts[i].material.GetFloat("_Contrast"));
		}
		// Once the garment is applied, it keeps no loaded textures and no longer waits for a zone.
		Assert.Empty(garment.textures);
		Assert.False(garment.waitingForActionZone);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AWardrobeReleasedAwayFromTheBodyDropsItsLoadAndDressesNothing()
	{
		WardrobeActionObject garment;
		WardrobeActionZone zone = BuildWardrobe(out garment);
		Host.PointerDown(garment.gameObject, new Vector2(512f, 100f));
		Host.Drag(garment.gameObject, new Vector2(512f, 100f), new Vector2(512f, 750f));
		// Loading has already begun while the drag is in progress.
		Assert.Equal(TextureAsyncLoader.LoaderState.RUNNING, garment.textureLoader.state);
		Host.PointerUp(garment.gameObject, new Vector2(512f, 750f));
		// Releasing away from the body ends the load without dressing any part.
		Host.Step(1f / 30f, 10);

		Assert.NotEqual(TextureAsyncLoader.LoaderState.RUNNING, garment.textureLoader.state);
		Assert.Empty(garment.textures);
		Assert.Null(zone.left.sprite);

		// A plain click never starts a load.
		Host.Click(garment.gameObject);
		Host.Step(1f / 30f, 10);
		Assert.Empty(garment.textures);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheWardrobeControllerKeepsOneGarmentSetInItsPlaceholder()
	{
		WardrobeController controller = new GameObject("Wardrobe").AddComponent<WardrobeController>();
		controller.placeHolder = new GameObject("Placeholder").AddComponent<RectTransform>();
		// Inside a scaled canvas, away from the origin.
		controller.placeHolder.position = new Vector3(300f, 200f, 0f);
		controller.placeHolder.localScale = new Vector3(2f, 2f, 1f);
		GameObject[] sets = new GameObject[5];
		for (int i = 0; i < sets.Length; i++)
		{
			sets[i] = new GameObject("Set" + (i + 1));
			sets[i].AddComponent<RectTransform>();
			Host.MakePrefab(sets[i]);
		}
		controller.garmets1 = sets[0];
		controller.garmets2 = sets[1];
		controller.garmets3 = sets[2];
		controller.garmets4 = sets[3];
		controller.garmets5 = sets[4];
		// One frame lets the controller show its first set.
		Host.Step();
		Assert.Equal("Set1(Clone)", controller.placeHolder.GetChild(0).name);
		// The set keeps the place and size its prefab gives it inside the placeholder.
		Assert.Equal(Vector3.zero, controller.placeHolder.GetChild(0).localPosition);
		Assert.Equal(Vector3.one, controller.placeHolder.GetChild(0).localScale);

		// Showing another set replaces the current one, leaving a single child.
		controller.ShowGarments4();
		Assert.Equal(1, controller.placeHolder.childCount);
		Assert.Equal("Set4(Clone)", controller.placeHolder.GetChild(0).name);
		Assert.Empty(Host.Exceptions);
	}
}
