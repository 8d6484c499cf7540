/*
 * Exercises the knitting code at two levels. KnittingTests drives a LinealKnitTexture through its
 * controllers on small generated textures made of 4x4-pixel blocks. After each step it records
 * which blocks have turned opaque, so assertions can check paint order, skipped transparent
 * blocks, clamping, tinting and movement. KnitSceneTests builds a whole knit scene in a factory
 * registered with Host, lets the GameManager load it, and returns a Rig of the objects built. Its
 * tests drive that Rig with simulated drags, clicks and time steps, then read back the destination
 * texture, the scene's current state, the tool under the placeholder, material tints, playing
 * audio and the GameAnalytics events sent.
 */
using System.Collections.Generic;
using System.Linq;
using com.CYNORIX.GameManagerFramework.Base;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AOType = ActionObjectDefinitions.ActionObjectType;

/// <summary>
/// Unit tests of the knit texture and its controllers, each on a fresh GameObject built by Knit.
/// </summary>
public class KnittingTests : GameTest
{
	/// <summary>
	/// Fully transparent colour; a cell filled with it has alpha zero, which the tests expect the
	/// knit to skip and leave transparent.
	/// </summary>
	static readonly Color32 Clear = new Color32(0, 0, 0, 0);

	// A pattern of blocks x blocks cells of 4x4 pixels, each filled with its colour (clear cells are transparent).
	static Texture2D Pattern(int blocksX, int blocksY, System.Func<int, int, Color32> cell)
	{
		// Each block is 4 pixels on a side, so Pattern(3, 2, ...) gives a 12x8 texture, in ARGB32
		// without mipmaps.
		Texture2D t = new Texture2D(blocksX * 4, blocksY * 4, TextureFormat.ARGB32, false);
		// Unity lays SetPixels32 arrays out row by row from the bottom, so index y * width + x is
		// pixel (x, y) and cell row 0 is the bottom row.
		Color32[] px = new Color32[t.width * t.height];
		for (int y = 0; y < t.height; y++)
			for (int x = 0; x < t.width; x++)
				px[y * t.width + x] = cell(x / 4, y / 4);
		t.SetPixels32(px);
		return t;
	}

	/// <summary>
	/// Gives each cell its own red and green from its coordinates, at full alpha, so a block copied
	/// to the wrong place fails the pixel comparison; coordinates up to 2, as used here, give
	/// values from 40 to 160.
	/// </summary>
	static Color32 Opaque(int x, int y)
	{
		return new Color32((byte)(40 + 60 * x), (byte)(40 + 60 * y), 200, 255);
	}

	/// <summary>
	/// Builds a knit object with a SpriteRenderer, a LinealKnitTexture set to the given directions
	/// and pong flag, and last the controller of type T, which is returned; tests reach the texture
	/// through GetComponent on the controller.
	/// </summary>
	static T Knit<T>(KnitVerticalDirection vertical, KnitHorizontalDirection horizontal, bool pong) where T : KnitControllerBase
	{
		GameObject go = new GameObject("Knit");
		go.AddComponent<SpriteRenderer>();
		LinealKnitTexture knit = go.AddComponent<LinealKnitTexture>();
		knit.allowAlphaZero = true;
		knit.verticalDirection = vertical;
		knit.horizontalDirection = horizontal;
		knit.pongKnit = pong;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Samples the bottom-left pixel of each 4x4 block and returns, as "x,y", the blocks that are
	/// opaque (alpha above 0.5) and not yet in seen, adding them to seen. The scan runs bottom row
	/// first and left to right, so blocks painted within one call come out in that order whatever
	/// the knit order; the &amp;&amp; makes seen grow only with painted blocks.
	/// </summary>
	static List<string> NewlyPainted(Texture2D dest, HashSet<string> seen)
	{
		List<string> found = new List<string>();
		for (int by = 0; by < dest.height / 4; by++)
			for (int bx = 0; bx < dest.width / 4; bx++)
				if (dest.GetPixel(bx * 4, by * 4).a > 0.5f && seen.Add(bx + "," + by))
					found.Add(bx + "," + by);
		return found;
	}

	[Fact]
	public void LinealKnitCopiesThePatternBlockByBlockSkippingClearBlocksThenEnds()
	{
		// Block (1, 0), the bottom-right cell, is transparent; the other three are opaque.
		Texture2D pattern = Pattern(2, 2, (x, y) => x == 1 && y == 0 ? Clear : Opaque(x, y));
		// Bottom-up, left-to-right knitting without pong visits (0,0), (1,0), (0,1), then (1,1).
		LinealKnitController controller = Knit<LinealKnitController>(KnitVerticalDirection.DOWN_TO_UP, KnitHorizontalDirection.LEFT_TO_RIGHT, false);
		LinealKnitTexture knit = controller.GetComponent<LinealKnitTexture>();
		List<string> changes = new List<string>();
		// Records the current block each time it changes.
		knit.OnCurrentBlockChanged += b => changes.Add(b.x + "," + b.y);
		controller.Initialize(pattern, null, 1f, 1f);
		// Initialize shows the destination texture through the object's SpriteRenderer sprite.
		Assert.Same(knit.destinationTexture, controller.GetComponent<SpriteRenderer>().sprite.texture);

		HashSet<string> seen = new HashSet<string>();
		List<string> order = new List<string>();
		// end must still be false before each of the four calls, so finishing this 2x2 pattern
		// takes exactly four KnitNext calls.
		for (int i = 0; i < 4; i++)
		{
			Assert.False(knit.end);
			controller.KnitNext();
			order.AddRange(NewlyPainted(knit.destinationTexture, seen));
		}

		// The clear block never turns opaque, so only three blocks are recorded.
		Assert.Equal(new[] { "0,0", "0,1", "1,1" }, order);
		// The events include the clear block (1,0), then (2,1), one past the last column of the
		// top row, and last (-1,-1), after which end is true.
		Assert.Equal(new[] { "1,0", "1,1", "2,1", "-1,-1" }, changes);
		Assert.True(knit.end);
		// The clear block stays transparent in the destination, so the whole texture matches the
		// pattern pixel for pixel.
		Assert.Equal(pattern.GetPixels32(), knit.destinationTexture.GetPixels32());
	}

	[Fact]
	public void PongKnitFromTheTopReversesTheDirectionOnEveryRow()
	{
		// Three blocks wide and two high, all opaque.
		Texture2D pattern = Pattern(3, 2, Opaque);
		LinealKnitController controller = Knit<LinealKnitController>(KnitVerticalDirection.UP_TO_DOWN, KnitHorizontalDirection.LEFT_TO_RIGHT, true);
		LinealKnitTexture knit = controller.GetComponent<LinealKnitTexture>();
		controller.Initialize(pattern, null, 1f, 1f);

		HashSet<string> seen = new HashSet<string>();
		List<string> order = new List<string>();
		// Looping until end rather than for a fixed count lets the order check hold however many
		// calls ending takes.
		while (!knit.end)
		{
			controller.KnitNext();
			order.AddRange(NewlyPainted(knit.destinationTexture, seen));
		}
		// Row y = 1 is the top, since pixel rows count from the bottom: the top row is knitted
		// from x = 2 down to 0 and the next from 0 up to 2. Because NewlyPainted lists the blocks
		// of one call left to right, the reversed first row also shows those blocks were painted
		// in separate calls.
		Assert.Equal(new[] { "2,1", "1,1", "0,1", "0,0", "1,0", "2,0" }, order);
		Assert.Equal(pattern.GetPixels32(), knit.destinationTexture.GetPixels32());
	}

	[Fact]
	public void BlocksAreClampedToTheTextureAndAFabricMaterialTintsThem()
	{
		// A 6-pixel-wide pattern with 4-pixel blocks: the second block of a row is 2 pixels wide.
		Texture2D pattern = new Texture2D(6, 2, TextureFormat.ARGB32, false);
		Color32[] px = new Color32[12];
		// Uniform opaque mid grey, so any change in a pixel comes from the fabric tint.
		for (int i = 0; i < px.Length; i++) px[i] = new Color32(128, 128, 128, 255);
		pattern.SetPixels32(px);
		// The fabric material takes the settings of a ColorConfiguration whose backColor is pure
		// red.
		Material fabric = new Material(Shader.Find("Colorize"));
		new ColorConfiguration { h = 0, s = 100, l = 0, contrast = 1, backColor = new Color32(255, 0, 0, 255) }.SetIntoMaterial(fabric);

		LinealKnitController controller = Knit<LinealKnitController>(KnitVerticalDirection.DOWN_TO_UP, KnitHorizontalDirection.LEFT_TO_RIGHT, false);
		LinealKnitTexture knit = controller.GetComponent<LinealKnitTexture>();
		controller.Initialize(pattern, fabric, 1f, 1f);
		// The texture is only 2 pixels high, so the block height is cut from 4 to 2.
		Assert.Equal(2, knit.blockPixelSizeY);

		int min, minY, max, maxY;
		// Block (1, 0) would span x 4 to 8 but is clamped to the 6-pixel width, giving x 4 to 6
		// and y 0 to 2.
		knit.GetBlockPixelLimits(new Block(1, 0), out min, out minY, out max, out maxY);
		Assert.Equal(new[] { 4, 0, 6, 2 }, new[] { min, minY, max, maxY });

		// Two calls reach the clamped second block of the single row.
		controller.KnitNext();
		controller.KnitNext();
		// Index 5 is pixel (5, 0), inside the clamped block.
		Color32 tinted = knit.destinationTexture.GetPixels32()[5];
		// The expected colour is computed with the same ColorUtils.ApplyColor from the pattern
		// pixel, the red backColor and the HSL colour of the material's settings, so this checks
		// that knitting passes pixels through the fabric tint.
		Assert.Equal(ColorUtils.ApplyColor(px[5], new Color32(255, 0, 0, 255), new ColorConfiguration { h = 0, s = 100, l = 0 }.HslToRgb(), 1f), tinted);
		// The pattern's green of 128 dropping to zero shows the tint was applied instead of the
		// raw grey being copied.
		Assert.Equal(0, tinted.g);
	}

	[Fact]
	public void BlockKnitPaintsTheBlockUnderAPointOnceSkipsClearBlocksAndEndsWhenAllAreDone()
	{
		// Block (1, 1), the top-right cell, is transparent.
		Texture2D pattern = Pattern(2, 2, (x, y) => x == 1 && y == 1 ? Clear : Opaque(x, y));
		BlockKnitController controller = Knit<BlockKnitController>(KnitVerticalDirection.DOWN_TO_UP, KnitHorizontalDirection.LEFT_TO_RIGHT, false);
		LinealKnitTexture knit = controller.GetComponent<LinealKnitTexture>();
		// Ratios are positions across the pattern from 0 to 1 on each axis; with two blocks per
		// axis the assertions expect ratio r to fall in block floor(2r), and true only when a
		// block gets painted.
		controller.Initialize(pattern, null);

		// 1.2 lies outside the pattern, so nothing is painted.
		Assert.False(controller.KnitBlockRatio(1.2f, 0.5f));
		// (0.9, 0.9) falls in block (1, 1), the clear one, which is not painted.
		Assert.False(controller.KnitBlockRatio(0.9f, 0.9f));
		// (0, 0) paints block (0, 0).
		Assert.True(controller.KnitBlockRatio(0f, 0f));
		// (0.4, 0.4) is block (0, 0) again, already done, so a block is painted only once.
		Assert.False(controller.KnitBlockRatio(0.4f, 0.4f));
		// The far edge belongs to the last block.
		Assert.True(controller.KnitBlockRatio(1f, 0f));
		// Block (0, 1) is still left, so the knit has not ended.
		Assert.False(knit.end);
		// (0.1, 0.6) is block (0, 1), the last opaque block; with the clear block not counted, the
		// knit ends here.
		Assert.True(controller.KnitBlockRatio(0.1f, 0.6f));
		Assert.True(knit.end);
		Assert.Equal(pattern.GetPixels32(), knit.destinationTexture.GetPixels32());
	}

	[Fact]
	public void VMoveKnitAndItsObjectsMoveUpOneRowPerRow()
	{
		// 3x3 blocks, 12x12 pixels.
		Texture2D pattern = Pattern(3, 3, Opaque);
		VMoveLinealKnitController controller = Knit<VMoveLinealKnitController>(KnitVerticalDirection.UP_TO_DOWN, KnitHorizontalDirection.LEFT_TO_RIGHT, false);
		LinealKnitTexture knit = controller.GetComponent<LinealKnitTexture>();
		GameObject fabric = new GameObject("Fabric");
		// Objects in this list are moved along with the knit.
		controller.affectedObjectToMove = new List<GameObject> { fabric };
		// 12 pixels at 100 per unit, scaled by 25: 3 units high, one unit per row of blocks.
		controller.Initialize(pattern, null, 25f, 25f);
		Host.Step();

		List<float> heights = new List<float>();
		// Nine blocks plus one final call that only ends the knit give ten heights.
		while (!knit.end)
		{
			controller.KnitNext();
			heights.Add(controller.transform.position.y);
		}
		// The knit moves once each next row starts, not within a row.
		Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f, 2f, 2f, 2f, 2f }, heights);
		// The affected object follows the knit up by the same two units.
		Assert.Equal(2f, fabric.transform.position.y, 3);

		// A new knit puts the objects back where they were first.
		controller.Initialize(pattern, null, 25f, 25f);
		// Initializing again moves the fabric back to its height from before the first knit.
		Assert.Equal(0f, fabric.transform.position.y, 3);
	}
}

// The four knit scenes, each built as its objects sit in the engine scene: a pixel camera, the
// analytics with GameAnalytics, the left scroll of two fabric slots, three pattern pages of two
// slots whose tool prefab differs from page to page, the action zone with its tool placeholders and
// the knit, and the knit -> decoration -> knit states.
public class KnitSceneTests : GameTest
{
	/// <summary>
	/// Holds what the scene factory built, so a test can reach it once the GameManager has loaded
	/// the scene.
	/// </summary>
	public class Rig
	{
		public MKBScene scene;
		public KnitSetup setup;
		public GenericKnitActionZone zone;
		public LinealKnitTexture knit;
		public SceneStateBase knitState, decorationState;
		public List<ActionObjectDragAndTap> fabricSlots = new List<ActionObjectDragAndTap>();
		public List<ToolConfigStatic> fabrics = new List<ToolConfigStatic>();
		public List<ToolConfigStatic> patterns = new List<ToolConfigStatic>();
		public List<AOPageSetup> pages = new List<AOPageSetup>();
		public List<GameObject> tools = new List<GameObject>();
		public InfiniteScrollPagingToolGroupSwap paging;
		public Transform toolPlaceholder, escape;
		public TaskManager tasks;

		/// <summary>
		/// Pages run from 0 to 2, since only three page objects are built.
		/// </summary>
		public ActionObject PatternSlot(int page, int slot) { return pages[page].toolObList[slot].GetComponent<ActionObject>(); }
		/// <summary>
		/// The newest tool is the last child of the placeholder; null when the placeholder is
		/// empty.
		/// </summary>
		public GameObject Tool { get { return toolPlaceholder.childCount > 0 ? toolPlaceholder.GetChild(toolPlaceholder.childCount - 1).gameObject : null; } }
		/// <summary>
		/// Valid only while a tool is present, since Tool is null otherwise.
		/// </summary>
		public Animator ToolAnimator { get { return Tool.GetComponent<Animator>(); } }
	}

	/// <summary>
	/// A 300x100 RectTransform; SetParent with false keeps the given local values relative to the
	/// parent.
	/// </summary>
	protected static RectTransform Rect(string name, Transform parent, Vector3 localPosition)
	{
		RectTransform rt = new GameObject(name).AddComponent<RectTransform>();
		if (parent != null) rt.SetParent(parent, false);
		rt.sizeDelta = new Vector2(300, 100);
		rt.localPosition = localPosition;
		return rt;
	}

	/// <summary>
	/// The red channel of backColor is what ToolTint reads back as red / 255, so fabrics made with
	/// 0 and 100 give tints 0 and 100/255.
	/// </summary>
	protected static Material FabricMaterial(byte red)
	{
		Material m = new Material(Shader.Find("Colorize"));
		new ColorConfiguration { h = 0, s = 0, l = 0, contrast = 1, backColor = new Color32(red, 255, 255, 255) }.SetIntoMaterial(m);
		return m;
	}

	/// <summary>
	/// Builds a tool config with an 8x8 sprite and a default fabric material of red 200, then lets
	/// fill change it.
	/// </summary>
	protected static T Config<T>(string id, AOType type, System.Action<T> fill = null) where T : ToolConfigStatic
	{
		T config = ScriptableObject.CreateInstance<T>();
		config.id = id;
		config.aoType = type;
		config.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
		config.material = FabricMaterial(200);
		if (fill != null) fill(config);
		// Loaded like an asset, so its OnEnable sees the filled fields.
		return Object.Instantiate(config);
	}

	/// <summary>
	/// The template is inactive while filled, so its components are not awakened before
	/// Host.MakePrefab turns it into a prefab.
	/// </summary>
	static GameObject Prefab(string name, System.Action<GameObject> fill)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		fill(go);
		return Host.MakePrefab(go);
	}

	/// <summary>
	/// The SpriteRenderer is what ToolTint finds on each coloured part.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		child.AddComponent<SpriteRenderer>();
		return child;
	}

	/// <summary>
	/// A tappable UI slot: an Image plus an action object of the given type whose tap target is the
	/// zone.
	/// </summary>
	static ActionObjectDragAndTap Slot(Transform parent, Vector3 position, ActionZone zone, AOType type)
	{
		RectTransform rt = Rect("Slot", parent, position);
		rt.gameObject.AddComponent<Image>();
		ActionObjectDragAndTap ao = rt.gameObject.AddComponent<ActionObjectDragAndTap>();
		ao.actionObjectType = type;
		ao.tapTarget = zone;
		return ao;
	}

	/// <summary>
	/// The GA prefab's config names the events that tests later find in GameAnalytics.Sent, such as
	/// "design:start_pattern" and "design:end_game". The AnalyticsManager stays inactive until both
	/// of its prefabs are assigned.
	/// </summary>
	static void BuildGAAnalytics()
	{
		GameObject ga = Prefab("GAPrefab", go =>
		{
			GAManager manager = go.AddComponent<GAManager>();
			manager.settings = ScriptableObject.CreateInstance<Settings>();
			manager.config = Config<GAConfig>(c =>
			{
				c.eventNameStartGame = "start_game"; c.eventNameEndGame = "end_game"; c.eventNameStartPattern = "start_pattern";
				c.eventNameEndPattern = "end_pattern"; c.eventParamNameZone = "zone"; c.eventParamNamePattern = "pattern";
				c.eventParamNameObjectives = "objectives"; c.eventParamNameTime = "time";
			});
		});
		GameObject go2 = new GameObject("AnalyticsManager");
		go2.SetActive(false);
		AnalyticsManager analytics = go2.AddComponent<AnalyticsManager>();
		analytics.adjustPrefab = Prefab("Adjust", go => { });
		analytics.gameAnalyticsPrefab = ga;
		go2.SetActive(true);
	}

	/// <summary>
	/// Like the other Config but for any ScriptableObject, with no id or type, and also returned as
	/// an instantiated copy.
	/// </summary>
	static T Config<T>(System.Action<T> fill) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		fill(asset);
		return Object.Instantiate(asset);
	}

	// Loads the scene sceneName through the GameManager, built as described above, and waits until
	// it has set itself up. With tasks, the scene object also holds a TaskManager whose task is all
	// of the configs tasks makes from the rig's fabrics and patterns.
	protected static Rig Load<TScene, TSetup, TZone, TKnitState, TDecorationState>(string sceneName, System.Func<int, ToolConfigStatic> pattern, System.Func<Rig, List<TaskConfig>> tasks = null)
		where TScene : MKBScene where TSetup : KnitSetup where TZone : GenericKnitActionZone
		where TKnitState : SceneStateBase where TDecorationState : SceneStateBase
	{
		Rig rig = new Rig();
		Host.RegisterScene(sceneName, () =>
		{
			// An orthographic size of 384 centred at y 384 shows world y from 0 to 768; x is
			// centred at 512.
			GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 384;
			cam.transform.position = new Vector3(512, 384, -10);

			GameObject sceneGo = new GameObject(sceneName);
			sceneGo.SetActive(false);
			rig.scene = sceneGo.AddComponent<TScene>();
			// The states form a cycle, knit to decoration and back to knit, and the scene starts
			// in the knit state.
			rig.knitState = new GameObject("Knit").AddComponent<TKnitState>();
			rig.decorationState = new GameObject("Decoration").AddComponent<TDecorationState>();
			rig.knitState.nextState = rig.decorationState;
			rig.decorationState.nextState = rig.knitState;
			rig.scene.currentState = rig.knitState;
			// The scene's cues: its start and its background loop.
			sceneGo.AddComponent<AudioManagerPerScene>();
			foreach (string cue in new[] { "Scene_Init", "Scene_Generic" })
			{
				PlayAudioId play = Child(sceneGo, cue).AddComponent<PlayAudioId>();
				play.audioId = cue;
				// 60000 samples at 1000 Hz make a 60-second clip, so both cues are still playing
				// when the first test checks them.
				play.audioClip = AudioClip.Create(cue, 60000, 1, 1000, false);
			}

			// The knit, seen at the centre of the screen 200 pixels square; the garment leaves for the escape point.
			GameObject knitGo = new GameObject("Knit");
			knitGo.transform.position = new Vector3(512, 384, 0);
			// An 8x8 pattern at 100 pixels per unit is 0.08 units across; scaled by 2500 it is 200
			// units square, centred at (512, 384).
			knitGo.transform.localScale = new Vector3(2500, 2500, 1);
			knitGo.AddComponent<SpriteRenderer>();
			rig.knit = knitGo.AddComponent<LinealKnitTexture>();
			rig.knit.verticalDirection = KnitVerticalDirection.UP_TO_DOWN;
			rig.escape = new GameObject("Escape").transform;
			rig.escape.position = new Vector3(900, 384, 0);
			MoveTo garment = knitGo.AddComponent<MoveTo>();
			garment.destinationPosition = rig.escape;

			GameObject zoneGo = new GameObject("Zone");
			// The zone stays inactive until the end of the build, so it is enabled only after its
			// fields and placeholders are set.
			zoneGo.SetActive(false);
			zoneGo.tag = Tags.ACTION_ZONE;
			TZone zone = zoneGo.AddComponent<TZone>();
			rig.zone = zone;
			zone.allowedActionObjectTypes.AddRange(new[] { AOType.FABRIC, AOType.PATTERN });
			zone.centralClothe = knitGo;
			rig.toolPlaceholder = new GameObject("ToolPlaceholder").transform;
			rig.toolPlaceholder.position = new Vector3(800, 384, 0);
			// Cross stitch uses the block controller; the other zones use the row controller that
			// moves the knit, given an empty list of objects to move.
			bool block = zone is CrossStitchActionZone;
			if (block) zone.knitController = knitGo.AddComponent<BlockKnitController>();
			else (zone.knitController = knitGo.AddComponent<VMoveLinealKnitController>()).GetComponent<VMoveLinealKnitController>().affectedObjectToMove = new List<GameObject>();

			// One tool variant per page.
			for (int i = 0; i < 4; i++)
			{
				int variant = i;
				rig.tools.Add(Prefab("Tool" + i, go =>
				{
					go.AddComponent<Animator>();
					if (zone is SewingMachineActionZone) go.AddComponent<MachineFacade>().hank = Child(go, "Hank");
					else if (block)
					{
						go.AddComponent<NeedleFacade>().thread = Child(go, "Thread");
						ActionObjectDrag needle = go.AddComponent<ActionObjectDrag>();
						needle.actionObjectType = AOType.NEEDLE;
						needle.dataObject = new GameObject("Tip");
						((GameObject)needle.dataObject).transform.SetParent(go.transform, false);
					}
					else go.AddComponent<ToolsFacade>().objectsToColorize = new[] { Child(go, "ThreadA"), Child(go, "ThreadB") };
				}));
			}

			// Each zone type has its own placeholder fields; all put the tool at
			// rig.toolPlaceholder, and a garment or mask, where there is one, leaves for
			// rig.escape.
			if (zone is SewingMachineActionZone sewing)
			{
				sewing.machinePlaceholder = rig.toolPlaceholder;
				sewing.centralFabricPlaceholder = new GameObject("FabricPlaceholder").transform;
				sewing.centralFabricEscapePoint = rig.escape;
				sewing.prefabCentralFabric = Prefab("CentralFabric", go =>
				{
					go.AddComponent<Animator>();
					GameObject fabric = Child(go, "Fabric");
					fabric.AddComponent<MoveTo>();
					go.AddComponent<CentralFabricFacade>().fabricToMove = fabric;
				});
			}
			else if (zone is KnittingNeedlesActionZone needles)
			{
				needles.knittingNeedlePlaceholder = rig.toolPlaceholder;
				needles.clotheMask = Rect("Mask", null, Vector3.zero);
				needles.clotheMaskEscapePoint = rig.escape;
			}
			else if (zone is AmigurumiActionZone amigurumi)
			{
				amigurumi.amigurumiNeedlePlaceholder = rig.toolPlaceholder;
			}
			else if (zone is CrossStitchActionZone cross)
			{
				cross.needlePlaceholder = rig.toolPlaceholder;
				cross.needleParentWhenScrolling = Rect("Dragging", null, Vector3.zero);
				cross.guide = new GameObject("Guide").AddComponent<SpriteRenderer>();
				cross.knitParticles = new GameObject("Particles").AddComponent<ParticleSystem>();
			}

			// The left scroll: fabrics to tap; in decoration, accessories.
			RectTransform view = Rect("LeftScroll", null, new Vector3(100, 384, 0));
			ScrollRect left = view.gameObject.AddComponent<ScrollRect>();
			left.horizontal = false;
			left.content = Rect("Content", view, Vector3.zero);
			InfiniteScrollToolSwap vertical = view.gameObject.AddComponent<InfiniteScrollToolSwap>();
			vertical.initializeOnStart = false;
			vertical.spriteList = new List<Sprite>();
			vertical.toolConfigList = new List<ToolConfigStatic>();
			List<ToolConfigStatic> accessories = new List<ToolConfigStatic>();
			// Two fabric slots sit at 0 and -100 in the content. Fabric i gets red 100 * i, so
			// fabric0 has red 0 and fabric1 red 100, and the accessories bow0 and bow1 fill the
			// decoration group.
			for (int i = 0; i < 2; i++)
			{
				rig.fabricSlots.Add(Slot(left.content, new Vector3(0, -100 * i, 0), zone, AOType.FABRIC));
				ToolConfigStatic fabric = Config<ToolConfigStatic>("fabric" + i, AOType.FABRIC);
				fabric.material = FabricMaterial((byte)(100 * i));
				rig.fabrics.Add(fabric);
				accessories.Add(Config<ToolConfigStatic>("bow" + i, AOType.ACCESSORY));
			}

			// The pattern pages, at -300, 0 and 300 under the camera, over four page configs.
			RectTransform pagesView = Rect("Pages", null, new Vector3(512, 700, 0));
			ScrollRect pageScroll = pagesView.gameObject.AddComponent<ScrollRect>();
			pageScroll.vertical = false;
			pageScroll.content = Rect("Content", pagesView, Vector3.zero);
			List<ToolPageConfigStatic> pageConfigs = new List<ToolPageConfigStatic>();
			// Four page configs of two patterns each, so rig.patterns holds pattern(0) to
			// pattern(7) and config i uses tools[i]. The loop breaks on the fourth config before
			// building its view, so only three page objects exist. They sit at world x 212, 512
			// and 812, putting page 1, with pattern(2) and pattern(3), under the camera.
			for (int i = 0; i < 4; i++)
			{
				ToolPageConfigStatic page = ScriptableObject.CreateInstance<ToolPageConfigStatic>();
				page.iconTool = Config<ToolConfigStatic>("icon" + i, AOType.ICON);
				page.toolConfigList = new List<ToolConfigStatic> { pattern(2 * i), pattern(2 * i + 1) };
				rig.patterns.AddRange(page.toolConfigList);
				page.commonToolData = rig.tools[i];
				pageConfigs.Add(page);
				if (i == 3) break;
				RectTransform pageRt = Rect("Page" + i, pageScroll.content, new Vector3(-300 + 300 * i, 0, 0));
				AOPageSetup pageSetup = pageRt.gameObject.AddComponent<AOPageSetup>();
				pageSetup.iconOb = Rect("Icon", pageRt, Vector3.zero).gameObject;
				pageSetup.iconOb.AddComponent<Image>();
				pageSetup.toolObList = new List<GameObject> { Slot(pageRt, Vector3.zero, zone, AOType.PATTERN).gameObject, Slot(pageRt, Vector3.zero, zone, AOType.PATTERN).gameObject };
				rig.pages.Add(pageSetup);
			}
			// The paging scroll starts with no page configs; they are handed to the setup through
			// scrollHToolConfig instead.
			rig.paging = pagesView.gameObject.AddComponent<InfiniteScrollPagingToolGroupSwap>();
			rig.paging.toolPageConfigList = new List<ToolPageConfigStatic>();
			if (tasks != null)
			{
				rig.tasks = sceneGo.AddComponent<TaskManager>();
				rig.tasks.potentialTaskItems = tasks(rig);
				rig.tasks.taskSize = rig.tasks.potentialTaskItems.Count;
			}

			GameObject setupGo = new GameObject("Setup");
			setupGo.SetActive(false);
			TSetup setup = setupGo.AddComponent<TSetup>();
			rig.setup = setup;
			setup.verticalScroll = vertical;
			setup.horizontalScroll = rig.paging;
			setup.actionZone = zone;
			// The fabric and decoration groups, both tapped, that the left scroll switches
			// between.
			setup.scrollVToolConfig.toolConfigGroupList = new List<ToolConfigStaticGroupAndMode>
			{
				new ToolConfigStaticGroupAndMode { id = KnitSetup.TOOL_GROUP_ID_FABRIC, toolConfigList = rig.fabrics, mode = ActionObjectDragAndTap.ActionObjectBehaviour.TAP },
				new ToolConfigStaticGroupAndMode { id = KnitSetup.TOOL_GROUP_ID_DECORATION, toolConfigList = accessories, mode = ActionObjectDragAndTap.ActionObjectBehaviour.TAP },
			};
			setup.scrollHToolConfig.toolPageConfigList = pageConfigs;
			setup.leftScrollAnimator = view.gameObject.AddComponent<Animator>();
			setup.animationLeftscrollDoIn = "Left_DoIn";
			setup.animationLeftscrollDoOut = "Left_DoOut";

			// Each scene type takes its own setup type; the as cast yields null when TSetup does
			// not match.
			if (rig.scene is SewingMachineScene s1) s1.dynamicSetup = setup;
			if (rig.scene is KnittingNeedlesScene s2) s2.dynamicSetup = setup as KnittingNeedlesSetup;
			if (rig.scene is AmigurumiScene s3) s3.dynamicSetup = setup as AmigurumiSetup;
			if (rig.scene is CrossStitchScene s4) s4.dynamicSetup = setup as CrossStitchSetup;
			// Activated in order: scene, then zone, then setup.
			sceneGo.SetActive(true);
			zoneGo.SetActive(true);
			setupGo.SetActive(true);
		});
		// Cleared so that event checks cover only this load.
		GameAnalytics.Sent.Clear();
		AudioTests.RegisterAudioManager();
		BuildGAAnalytics();
		GameManager manager = SingletonGameObject<GameManager>.Instance;
		Host.Step();
		manager.LoadLevel(sceneName);
		// Waits up to 5 seconds for the setup to report IsSetup with loading finished; if it never
		// does, the test fails here.
		Assert.True(Host.RunUntil(() => rig.setup != null && rig.setup.IsSetup && !manager.isLoading, 5f));
		Host.Step();
		return rig;
	}

	/// <summary>
	/// Every pixel is opaque with red 20 * i, so each pattern differs, and a finished knit has all
	/// 64 pixels at alpha 255.
	/// </summary>
	protected static ToolConfigStatic LinealPattern(int i)
	{
		// Two rows of two blocks.
		Texture2D texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
		Color32[] px = texture.GetPixels32();
		for (int p = 0; p < px.Length; p++) px[p] = new Color32((byte)(20 * i), 128, 128, 255);
		texture.SetPixels32(px);
		return Config<ToolConfigStatic>("pattern" + i, AOType.PATTERN, c => c.sprite = Sprite.Create(texture, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f)));
	}

	static Rig LoadSewingMachine()
	{
		return Load<SewingMachineScene, SewingMachineSetup, SewingMachineActionZone, SewingMachineKnitState, SewingMachineDecorationState>(ScenesDefinitions.SCENE_SEWING_MACHINE, LinealPattern);
	}

	/// <summary>
	/// Counts fully opaque pixels of the destination; each 4x4 block adds 16.
	/// </summary>
	static int Painted(LinealKnitTexture knit)
	{
		int n = 0;
		foreach (Color32 c in knit.destinationTexture.GetPixels32()) if (c.a == 255) n++;
		return n;
	}

	[Fact]
	public void KnitSceneKnitsToTheEndThenDecoratesUntilANewPatternStartsItAgain()
	{
		Rig rig = LoadSewingMachine();
		// The scene starts in the knit state.
		Assert.Same(rig.knitState, rig.scene.currentState);
		// The left scroll holds the fabrics, the last one chosen; the visible page's last pattern is knitted.
		Assert.Same(rig.fabrics[1], rig.fabricSlots[1].data);
		Assert.Equal(AOType.FABRIC, rig.fabricSlots[0].actionObjectType);
		// Tool1 belongs to page config 1, the page under the camera.
		Assert.Equal("Tool1(Clone)", rig.Tool.name);
		Assert.Equal(0, Painted(rig.knit));
		// Both cues are playing, listed in name order.
		Assert.Equal(new[] { "Scene_Generic", "Scene_Init" }, AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).OrderBy(n => n));

		// A single drag over the zone knits the whole pattern.
		Host.Drag(rig.zone.gameObject, new Vector2(700, 300), new Vector2(700, 500), 5);
		Assert.True(rig.zone.IsKnitFinished());
		Assert.Same(rig.decorationState, rig.scene.currentState);
		// 64 pixels are all four 16-pixel blocks.
		Assert.Equal(64, Painted(rig.knit));
		// Exactly one start_pattern event was sent.
		Assert.Single(GameAnalytics.Sent.FindAll(e => e.StartsWith("design:start_pattern")));

		// The machine leaves, the garment moves out and the left scroll turns to the accessories.
		Host.Step(0.1f, 30);
		// Thirty steps of 0.1 give 3 seconds, enough for the machine to leave the placeholder.
		Assert.Null(rig.Tool);
		// The garment's MoveTo has reached the escape point at x 900.
		Assert.Equal(900f, rig.knit.transform.position.x, 2);
		Assert.Equal("bow0", ((ToolConfigStatic)rig.fabricSlots[0].data).id);
		Assert.Equal(AOType.ACCESSORY, rig.fabricSlots[0].actionObjectType);
		// Dragging while decorating knits nothing.
		Host.Drag(rig.zone.gameObject, new Vector2(700, 300), new Vector2(700, 500), 5);
		Assert.Same(rig.decorationState, rig.scene.currentState);

		// A new pattern: the scene is knitting again, with a new machine and the fabrics back.
		Host.Click(rig.PatternSlot(1, 0).gameObject);
		Assert.Same(rig.knitState, rig.scene.currentState);
		Assert.False(rig.zone.IsKnitFinished());
		// The new pattern starts on an empty destination.
		Assert.Equal(0, Painted(rig.knit));
		Host.Step(0.1f, 30);
		Assert.NotNull(rig.Tool);
		Assert.Same(rig.fabrics[0], rig.fabricSlots[0].data);
		// The new machine takes the fabric chosen before, not the accessory its slot held.
		Assert.All(ToolTint(rig), r => Assert.Equal(100f / 255f, r, 3));
		Assert.Empty(Host.Exceptions);
	}

	public static IEnumerable<object[]> LeavingTools()
	{
		// Pairs each row-knitting scene loader with its tool's exit animation name.
		yield return new object[] { (System.Func<Rig>)LoadSewingMachine, SewingMachineActionZone.ANIMATION_SEWINGMACHINE_DOOUT };
		yield return new object[] { (System.Func<Rig>)LoadNeedles, KnittingNeedlesActionZone.ANIMATION_KN_DOOUT };
		yield return new object[] { (System.Func<Rig>)LoadAmigurumi, AmigurumiActionZone.ANIMATION_AMIGURUMI_DOOUT };
	}

	[Theory]
	[MemberData(nameof(LeavingTools))]
	public void APatternPickedWhileTheToolStillLeavesKeepsTheNewTool(System.Func<Rig> load, string doOut)
	{
		// The tool's exit lasts longer than the left scroll's change to the accessories.
		Host.StateLengths[doOut] = 4f;
		Rig rig = load();
		Host.Drag(rig.zone.gameObject, new Vector2(700, 300), new Vector2(700, 500), 5);
		Assert.Same(rig.decorationState, rig.scene.currentState);
		// At 0.1 per step, 25 steps are 2.5 seconds against a 4-second exit, so the pattern is
		// picked while the old tool is still leaving.
		Host.Step(0.1f, 25);
		Host.Click(rig.PatternSlot(1, 0).gameObject);
		Assert.Same(rig.knitState, rig.scene.currentState);
		Host.Step(0.1f, 30);
		// The newest tool under the placeholder is the one of page config 1.
		Assert.Equal("Tool1(Clone)", rig.Tool.name);
		Assert.Empty(Host.Exceptions);
	}

	static Rig LoadNeedles() { return Load<KnittingNeedlesScene, KnittingNeedlesSetup, KnittingNeedlesActionZone, KnittingNeedlesKnitState, KnittingNeedlesDecorationState>(ScenesDefinitions.SCENE_KNITTING_NEEDLES, LinealPattern); }
	static Rig LoadAmigurumi() { return Load<AmigurumiScene, AmigurumiSetup, AmigurumiActionZone, AmigurumiKnitState, AmigurumiDecorationState>(ScenesDefinitions.SCENE_AMIGURUMI, LinealPattern); }

	public static IEnumerable<object[]> LinealScenes()
	{
		// Pairs each row-knitting scene loader with its tool's action animation name.
		yield return new object[] { (System.Func<Rig>)LoadSewingMachine, SewingMachineActionZone.ANIMATION_SEWINGMACHINE_ON };
		yield return new object[] { (System.Func<Rig>)LoadNeedles, KnittingNeedlesActionZone.ANIMATION_KN_ACTION };
		yield return new object[] { (System.Func<Rig>)LoadAmigurumi, AmigurumiActionZone.ANIMATION_AMIGURUMI_ACTION };
	}

	// The red of the fabric tint on every coloured part of the tool.
	static List<float> ToolTint(Rig rig)
	{
		List<float> reds = new List<float>();
		foreach (SpriteRenderer r in rig.Tool.GetComponentsInChildren<SpriteRenderer>()) reds.Add(r.sharedMaterial.GetColor("_BackColor").r);
		return reds;
	}

	[Theory]
	[MemberData(nameof(LinealScenes))]
	public void DraggingTheToolKnitsAndAnimatesItAndTheFabricAndPageChoicesRecolourAndSwapIt(System.Func<Rig> load, string action)
	{
		Rig rig = load();
		// Starting height of the knit, compared after the first row.
		float y = rig.knit.transform.position.y;
		// The tint is fabric1's red, 100/255, since the last fabric is the one chosen at load.
		Assert.All(ToolTint(rig), r => Assert.Equal(100f / 255f, r, 3));

		// OnDrag is called directly with null instead of through Host pointer events.
		rig.zone.OnDrag(null);
		Assert.True(rig.ToolAnimator.GetCurrentAnimatorStateInfo(0).IsName(action));
		rig.zone.OnDrag(null);
		// A row of two blocks knitted: the knit stays until the next row starts, then moves up
		// one row (100 of its 200 pixels).
		Assert.Equal(32, Painted(rig.knit));
		Assert.Equal(y, rig.knit.transform.position.y, 2);
		rig.zone.OnDrag(null);
		rig.zone.OnEndDrag(null);
		Assert.True(rig.ToolAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		// A 4-pixel row at 100 pixels per unit, scaled by 2500, is 100 units, so the knit moves up
		// by 100.
		Assert.Equal(y + 100f, rig.knit.transform.position.y, 2);

		// Tapping fabric 0 tints the tool with red 0.
		Host.Click(rig.fabricSlots[0].gameObject);
		Assert.All(ToolTint(rig), r => Assert.Equal(0f, r, 3));

		// The next page has another tool: picking one of its patterns swaps the tool, tinted like the fabric.
		Host.Drag(rig.paging.gameObject, Vector2.zero, new Vector2(-320, 0), 4);
		// Slot 0 of page 2 holds pattern(4) of config 2, whose tool is tools[2].
		Host.Click(rig.PatternSlot(2, 0).gameObject);
		Host.Step(0.1f, 5);
		Assert.Equal("Tool2(Clone)", rig.Tool.name);
		Assert.All(ToolTint(rig), r => Assert.Equal(0f, r, 3));
		// A new pattern empties the destination.
		Assert.Equal(0, Painted(rig.knit));
		Assert.Same(rig.knitState, rig.scene.currentState);
		Assert.True(rig.zone.enabled);
		Assert.Empty(Host.Exceptions);
	}

	static ToolConfigStatic CrossStitchPattern(int i)
	{
		// Two by two blocks of 4 pixels, the top right one clear; the guide is a plain texture.
		Texture2D pattern = new Texture2D(8, 8, TextureFormat.ARGB32, false);
		Color32[] px = pattern.GetPixels32();
		// p % 8 is x and p / 8 is y; pixels with both at 4 or more form the top-right block, left
		// clear, so three blocks (48 pixels) are opaque.
		for (int p = 0; p < px.Length; p++) px[p] = (p % 8 >= 4 && p / 8 >= 4) ? new Color32(0, 0, 0, 0) : new Color32(128, 128, 128, 255);
		pattern.SetPixels32(px);
		// Patterns are loaded through resource paths, and the ids tell the zone which file is the
		// pattern and which is the guide.
		Host.RegisterResource("cross/pattern" + i, pattern);
		Host.RegisterResource("cross/guide" + i, new Texture2D(8, 8));
		return Config<CrossStitchPatternToolConfig>("cross" + i, AOType.PATTERN, c => c.filePaths = new[]
		{
			new FilePath { id = GenericKnitActionZone.TEXTURE_ID_PATTERN, path = "cross/pattern" + i },
			new FilePath { id = CrossStitchActionZone.TEXTURE_ID_GUIDE, path = "cross/guide" + i },
		});
	}

	// Drags the needle so that its tip ends at point (the grab point stays under the finger).
	static void DragNeedle(Rig rig, Vector2 point)
	{
		// The drag starts at the tool placeholder, (800, 384).
		Vector2 from = new Vector2(800, 384);
		// Solves point = from + 3/4 of the drag for the end: for point (462, 334) the drag ends at
		// about (349.3, 317.3).
		Vector2 to = new Vector2((4 * point.x - from.x) / 3, (4 * point.y - from.y) / 3);
		GameObject needle = rig.Tool;
		DragObject(needle, from, to);
		// Releases at the end point, then steps a frame.
		Host.PointerUp(needle, to);
		Host.Step();
	}

	[Fact]
	public void CrossStitchNeedleStitchesTheBlockUnderItFeedingTheTasksAndGoingHomeReportsThem()
	{
		// The task draw asks the catalogue what is bought: nothing (its download goes to a closed port).
		System.Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", "http://127.0.0.1:9/");
		BuildPayments();
		Rig rig = Load<CrossStitchScene, CrossStitchSetup, CrossStitchActionZone, CrossStitchKnitState, CrossStitchDecorationState>(ScenesDefinitions.SCENE_CROSS_STITCH, CrossStitchPattern, r =>
		{
			TaskConfig task = ScriptableObject.CreateInstance<TaskConfig>();
			task.id = "task";
			task.items = new List<ToolConfigStatic> { r.fabrics[1], r.patterns[3] };
			return new List<TaskConfig> { task };
		});
		TaskManager tasks = rig.tasks;
		// The drawn task is the one built above.
		Assert.Equal("task", tasks.currentTask.taskItems[0].id);
		Assert.Equal(0, tasks.GetCurrentTaskItemsDone());
		// guide3 shows that pattern 3, the second pattern of page config 1 under the camera, is
		// the one loaded.
		Assert.Same(Resources.Load("cross/guide3"), ((CrossStitchActionZone)rig.zone).guide.sprite.texture);

		// The canvas spans 412..612 on both axes: a quarter in is the bottom left block.
		DragNeedle(rig, new Vector2(462, 334));
		// One 4x4 block, 16 pixels, and one task item done.
		Assert.Equal(16, Painted(rig.knit));
		Assert.Equal(1, tasks.GetCurrentTaskItemsDone());
		// (470, 340) is the bottom-left block again and (562, 434) the clear top-right one, so
		// neither adds pixels.
		DragNeedle(rig, new Vector2(470, 340));
		DragNeedle(rig, new Vector2(562, 434));
		Assert.Equal(16, Painted(rig.knit));
		// Still a single start_pattern event; the pattern was not restarted.
		Assert.Single(GameAnalytics.Sent.FindAll(e => e.StartsWith("design:start_pattern")));
		Assert.Same(rig.knitState, rig.scene.currentState);

		// Bottom-right and top-left complete the three opaque blocks, 48 pixels in all, and the
		// scene moves to decoration.
		DragNeedle(rig, new Vector2(562, 334));
		DragNeedle(rig, new Vector2(462, 434));
		Assert.Equal(48, Painted(rig.knit));
		Assert.Same(rig.decorationState, rig.scene.currentState);

		// Going home sends the end_game event.
		rig.scene.GoHome();
		Assert.Contains(GameAnalytics.Sent, e => e.StartsWith("design:end_game") && e.EndsWith(":1"));
		Assert.Empty(Host.Exceptions);
	}
}
