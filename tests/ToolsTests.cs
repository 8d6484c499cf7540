/*
 * Exercises the tool components in a simulated scene: dragging tools from a scroll onto action
 * zones, tap and hold actions, infinite scrolls that recycle their slots and rebind them to tool
 * configs, a paging scroll, the task manager, and the colour components that write into materials
 * and textures. Helpers build RectTransform hierarchies, horizontal scrolls, tool configs and
 * tagged zones. Each test steps the host, sends pointer events through it, and checks positions,
 * bindings and material values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ToolsTests : GameTest
{
	// Records what the base zone hands to its subclasses.
	class RecordingZone : ActionZone
	{
		public readonly List<ActionObject> actions = new List<ActionObject>();
		public readonly List<ActionObject> taps = new List<ActionObject>();
		/// <summary>
		/// Counts parameterless DoAction calls, which the hold test expects in HUMAN_HOLD mode.
		/// </summary>
		public int holds;

		/// <summary>
		/// Each override calls the base first so the zone's own handling still runs, then records
		/// the call for the assertions.
		/// </summary>
		protected override void DoAction(ActionObject actionObject) { base.DoAction(actionObject); actions.Add(actionObject); }
		protected override void DoAction() { base.DoAction(); holds++; }
		protected override void DoTapAction(ActionObject tapObject) { base.DoTapAction(tapObject); taps.Add(tapObject); }
	}

	/// <summary>
	/// Counts OnScrollUpdate messages; the tool-swap test expects every slot to get at least one
	/// while scrolling.
	/// </summary>
	class ScrollUpdates : MonoBehaviour
	{
		public int count;
		void OnScrollUpdate() { count++; }
	}

	static RectTransform Rect(string name, Transform parent, Vector2 size, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		RectTransform rt = go.AddComponent<RectTransform>();
		// With false the local values are kept, so localPosition is taken relative to the parent,
		// or to the world when there is no parent.
		if (parent != null) rt.SetParent(parent, false);
		rt.sizeDelta = size;
		rt.localPosition = localPosition;
		return rt;
	}

	// A 300x100 horizontal scroll view at worldPosition with an empty content.
	static ScrollRect Scroll(Vector3 worldPosition)
	{
		RectTransform view = Rect("Scroll", null, new Vector2(300, 100), worldPosition);
		ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
		// Only horizontal movement, so the vertical part of a drag does not move the content.
		scroll.vertical = false;
		// The content has zero size and sits at the view's centre, so slots are positioned
		// relative to that centre.
		scroll.content = Rect("Content", view, Vector2.zero, Vector3.zero);
		return scroll;
	}

	/// <summary>
	/// Each config gets its own new sprite and material, so tests can match slots to configs by
	/// reference.
	/// </summary>
	static ToolConfigStatic Tool(string id, ActionObjectDefinitions.ActionObjectType type)
	{
		ToolConfigStatic config = ScriptableObject.CreateInstance<ToolConfigStatic>();
		config.id = id;
		config.aoType = type;
		config.sprite = NewSprite();
		config.material = new Material(Shader.Find("UI/Default"));
		return config;
	}

	// ---- J20: drag and tap ----

	static RecordingZone Zone(Vector3 position, params ActionObjectDefinitions.ActionObjectType[] allowed)
	{
		GameObject go = new GameObject("Zone");
		go.tag = Tags.ACTION_ZONE;
		go.transform.position = position;
		// The collider is 200x200 and centred on the given position; drops are placed inside or
		// outside this box.
		go.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
		RecordingZone zone = go.AddComponent<RecordingZone>();
		zone.allowedActionObjectTypes.AddRange(allowed);
		return zone;
	}

	// A fabric tool in the slot at screen (512, 100) of a horizontal scroll: it is pulled out upwards.
	static ActionObjectDrag SlotTool(ScrollRect scroll)
	{
		// The slot sits at the content origin, which is the view's centre, so the tool starts at
		// world (512, 100).
		RectTransform slot = Rect("Tool", scroll.content, new Vector2(100, 100), Vector3.zero);
		slot.gameObject.AddComponent<TargetPrefabsParent>();
		ActionObjectDrag tool = slot.gameObject.AddComponent<ActionObjectDrag>();
		tool.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
		tool.actionObjectType = ActionObjectDefinitions.ActionObjectType.FABRIC;
		// Only vertical pulls take the tool; the along-the-scroll test expects a mostly horizontal
		// drag to scroll instead.
		tool.dragAllowDirection = DragDefinitions.MovementDirection.VERTICAL;
		return tool;
	}

	[Fact]
	public void ToolDraggedOutOfTheScrollAndDroppedOnAnAllowingZoneActsThere()
	{
		PixelCamera();
		ScrollRect scroll = Scroll(new Vector3(512, 100, 0));
		ActionObjectDrag tool = SlotTool(scroll);
		RecordingZone zone = Zone(new Vector3(512, 500, 0), ActionObjectDefinitions.ActionObjectType.FABRIC);
		Host.Step();

		// The drag goes from the slot straight up to the zone's centre at (512, 500).
		DragObject(tool.gameObject, new Vector2(512, 100), new Vector2(512, 500));
		Assert.True(tool.dragging);
		// While it is held, the tool has left its slot height.
		Assert.NotEqual(100f, tool.transform.position.y);
		Host.PointerUp(tool.gameObject, new Vector2(512, 500));

		Assert.Equal(new ActionObject[] { tool }, zone.actions);
		// After the drop the tool is back under the content at its slot position, free, and the
		// scroll has not moved.
		Assert.Same(scroll.content, tool.transform.parent);
		Assert.Equal(new Vector3(512, 100, 0), tool.transform.position);
		Assert.Equal(ActionObjectDrag.ActionObjectDragState.FREE, tool.dragState);
		Assert.Equal(Vector2.zero, scroll.content.anchoredPosition);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ToolReleasedAwayFromZonesOrOnAZoneThatRefusesItGoesBackToItsSlot()
	{
		PixelCamera();
		ScrollRect scroll = Scroll(new Vector3(512, 100, 0));
		ActionObjectDrag tool = SlotTool(scroll);
		RecordingZone refusing = Zone(new Vector3(450, 500, 0), ActionObjectDefinitions.ActionObjectType.PATTERN);
		Host.Step();

		// (650, 750) is 200 from the zone on x, beyond its 100 half-width, so it hits no zone.
		// (450, 500) is the centre of a zone that allows only PATTERN, which refuses this FABRIC
		// tool.
		foreach (Vector2 drop in new[] { new Vector2(650, 750), new Vector2(450, 500) })
		{
			DragObject(tool.gameObject, new Vector2(512, 100), drop);
			Assert.True(tool.dragging);
			Host.PointerUp(tool.gameObject, drop);
			Assert.Same(scroll.content, tool.transform.parent);
			Assert.Equal(new Vector3(512, 100, 0), tool.transform.position);
		}
		Assert.Empty(refusing.actions);
	}

	[Fact]
	public void DragAlongTheScrollScrollsInsteadOfPickingTheTool()
	{
		PixelCamera();
		ScrollRect scroll = Scroll(new Vector3(512, 100, 0));
		ActionObjectDrag tool = SlotTool(scroll);
		Host.Step();

		Host.PointerDown(tool.gameObject, new Vector2(512, 100));
		// The drag moves 100 px left and 10 up in four steps, mostly along the scroll.
		Host.Drag(tool.gameObject, new Vector2(512, 100), new Vector2(412, 110), 4);

		Assert.False(tool.dragging);
		Assert.Same(scroll.content, tool.transform.parent);
		// The content follows the full 100 px to the left, checked to three decimal places.
		Assert.Equal(-100f, scroll.content.anchoredPosition.x, 3);
		Host.PointerUp(tool.gameObject, new Vector2(412, 110));
	}

	[Fact]
	public void TapOnATapModeToolTapsItsZoneUnlessHeldTooLong()
	{
		RecordingZone zone = Zone(Vector3.zero);
		ActionObjectDragAndTap tool = new GameObject("Girl").AddComponent<ActionObjectDragAndTap>();
		tool.mode = ActionObjectDragAndTap.ActionObjectBehaviour.TAP;
		tool.tapTarget = zone;
		Host.Step();

		// A click in TAP mode reaches the tapTarget's DoTapAction with the tool.
		Host.Click(tool.gameObject);
		Assert.Equal(new ActionObject[] { tool }, zone.taps);

		Host.PointerDown(tool.gameObject, Vector2.zero);
		// A press held 0.4 s, four 0.1 s steps, is too long: no second tap is recorded.
		Host.Step(0.1f, 4);
		Host.PointerUp(tool.gameObject, Vector2.zero);
		Assert.Single(zone.taps);
	}

	[Fact]
	public void HumanHoldZoneActsOnceWhenTheFingerStaysLongEnough()
	{
		RecordingZone zone = Zone(Vector3.zero);
		zone.actionMode = ActionMode.HUMAN_HOLD;
		Host.Step();

		Host.PointerDown(zone.gameObject, Vector2.zero);
		// Held 0.3 s then released; even after 0.5 s more, no hold action has fired.
		Host.Step(0.1f, 3);
		Host.PointerUp(zone.gameObject, Vector2.zero);
		Host.Step(0.1f, 5);
		Assert.Equal(0, zone.holds);

		Host.PointerDown(zone.gameObject, Vector2.zero);
		// Held 1 s, the zone acts exactly once, not once per frame.
		Host.Step(0.1f, 10);
		Host.PointerUp(zone.gameObject, Vector2.zero);
		Assert.Equal(1, zone.holds);
	}

	// ---- J43: infinite scrolls ----

	// Four 100-wide slots side by side (x -150..150) in the 300-wide view, each with Image and ActionObject.
	static List<RectTransform> Slots(ScrollRect scroll)
	{
		List<RectTransform> slots = new List<RectTransform>();
		for (int i = 0; i < 4; i++)
		{
			// Slot centres at -150 + 100i give -150, -50, 50, 150, so the row's edges run from
			// -200 to 200, 50 beyond each side of the view.
			RectTransform slot = Rect("Slot" + i, scroll.content, new Vector2(100, 100), new Vector3(-150 + 100 * i, 0, 0));
			slot.gameObject.AddComponent<Image>();
			slot.gameObject.AddComponent<ActionObject>();
			slot.gameObject.AddComponent<ScrollUpdates>();
			slots.Add(slot);
		}
		return slots;
	}

	static List<int> ConfigOrder(List<RectTransform> slots, List<ToolConfigStatic> configs)
	{
		// Orders the slots left to right by world x and maps each to the index of the config its
		// ActionObject holds; data not in configs gives -1.
		return slots.OrderBy(s => s.position.x)
			.Select(s => configs.IndexOf((ToolConfigStatic)s.GetComponent<ActionObject>().data)).ToList();
	}

	[Fact]
	public void ToolSwapScrollFillsItsSlotsAndRecyclesThemEndlesslyBothWays()
	{
		ScrollRect scroll = Scroll(Vector3.zero);
		List<RectTransform> slots = Slots(scroll);
		// Each of the six configs has the ActionObjectType cast from its index, so the type check
		// below tells them apart.
		List<ToolConfigStatic> configs = Enumerable.Range(0, 6).Select(i => Tool("t" + i, (ActionObjectDefinitions.ActionObjectType)i)).ToList();
		InfiniteScrollToolSwap swap = scroll.gameObject.AddComponent<InfiniteScrollToolSwap>();
		swap.toolConfigList = new List<ToolConfigStatic>(configs);
		swap.spriteList = configs.Select(c => c.sprite).ToList();
		Host.Step();

		for (int i = 0; i < 4; i++)
		{
			// At start the four slots show configs 0 to 3 in slot order: sprite, material and
			// type.
			Assert.Same(configs[i].sprite, slots[i].GetComponent<Image>().overrideSprite);
			Assert.Same(configs[i].material, slots[i].GetComponent<Image>().material);
			Assert.Equal(configs[i].aoType, slots[i].GetComponent<ActionObject>().actionObjectType);
		}

		// 1000 to the left: ten slots pass, the row keeps covering the view and runs on t4, t5, t0...
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-1000, 0), 20);
		List<int> order = ConfigOrder(slots, configs);
		// Left to right, consecutive slots hold consecutive configs, wrapping modulo 6.
		for (int i = 1; i < 4; i++) Assert.Equal((order[i - 1] + 1) % 6, order[i]);
		Assert.Equal(4, order[0]);
		// Each edge is the centre plus or minus 50; the row stays exactly 400 wide and still
		// covers the view from -150 to 150.
		float left = slots.Min(s => s.position.x) - 50, right = slots.Max(s => s.position.x) + 50;
		Assert.True(left <= -150 && right >= 150 && right - left == 400);
		Assert.True(slots.All(s => s.GetComponent<ScrollUpdates>().count > 0));

		// Dragging 1000 back returns the row to configs 0 to 3, with the leftmost centre at -150
		// again.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(1000, 0), 20);
		Assert.Equal(new List<int> { 0, 1, 2, 3 }, ConfigOrder(slots, configs));
		Assert.Equal(-150f, slots.Min(s => s.position.x), 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ScrollRecyclesOnlyOnceASlotIsWhollyOutOfTheView()
	{
		ScrollRect scroll = Scroll(Vector3.zero);
		List<RectTransform> slots = Slots(scroll);
		InfiniteScrollImageSwap swap = scroll.gameObject.AddComponent<InfiniteScrollImageSwap>();
		// Five sprites for four slots, so a slot recycled to the right end takes sprite 4.
		swap.spriteList = Enumerable.Range(0, 5).Select(i => NewSprite()).ToList();
		Host.Step();

		// At 50 to the left slot 0 spans -250..-150, still touching the view's edge.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-50, 0), 2);
		// -150 - 50 = -200, so the slot spans -250 to -150; its right edge still touches the view,
		// so it is not recycled.
		Assert.Equal(-200f, slots[0].position.x, 3);
		// A little further it is out, and moves behind slot 3 with the next sprite.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-10, 0), 1);
		// At -60 slot 0 would be at -210, wholly out, so it moves the row's width of 400 to the
		// right: -210 + 400 = 190.
		Assert.Equal(190f, slots[0].position.x, 3);
		Assert.Same(swap.spriteList[4], slots[0].GetComponent<Image>().overrideSprite);
		// Back to 50: it stays behind, wholly out of the view on the other side.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(10, 0), 1);
		// 190 + 10 = 200, so it spans 150 to 250; its left edge only touches the view, so it is
		// not moved back.
		Assert.Equal(200f, slots[0].position.x, 3);
		// Further right the view would run short on the left, so it comes back in front with sprite 0.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(10, 0), 1);
		// At -40 slot 1's left edge would be at -140, leaving 10 of the view uncovered, so slot 0
		// goes from 210 to 210 - 400 = -190.
		Assert.Equal(-190f, slots[0].position.x, 3);
		Assert.Same(swap.spriteList[0], slots[0].GetComponent<Image>().overrideSprite);
	}

	// Slots() with an InfScrollToolSwapElement on each, showing on the slot's Image and ActionObject.
	static List<RectTransform> ElementSlots(ScrollRect scroll)
	{
		List<RectTransform> slots = Slots(scroll);
		foreach (RectTransform slot in slots)
		{
			InfScrollToolSwapElement element = slot.gameObject.AddComponent<InfScrollToolSwapElement>();
			element.iconImage = slot.GetComponent<Image>();
			element.actionObject = slot.GetComponent<ActionObject>();
		}
		return slots;
	}

	static List<ToolConfigStatic> Tools(int count)
	{
		// All configs are NEEDLE, so they differ only by id, sprite and material.
		return Enumerable.Range(0, count).Select(i => Tool("t" + i, ActionObjectDefinitions.ActionObjectType.NEEDLE)).ToList();
	}

	[Fact]
	public void ScrollReBuildWithFewerSpritesOrToolsThanSlotsKeepsWhatTheSlotsShow()
	{
		ScrollRect images = Scroll(Vector3.zero);
		List<RectTransform> imageSlots = Slots(images);
		InfiniteScrollImageSwap imageSwap = images.gameObject.AddComponent<InfiniteScrollImageSwap>();
		List<Sprite> sprites = Enumerable.Range(0, 5).Select(i => NewSprite()).ToList();
		imageSwap.spriteList = new List<Sprite>(sprites);
		Host.Step();
		// After a rebuild with two sprites for four slots, slot 3 keeps the sprite it already
		// showed.
		imageSwap.spriteList = sprites.Take(2).ToList();
		imageSwap.ReBuild();
		Assert.Same(sprites[3], imageSlots[3].GetComponent<Image>().overrideSprite);

		ScrollRect scroll = Scroll(new Vector3(0, 500, 0));
		List<RectTransform> slots = ElementSlots(scroll);
		List<ToolConfigStatic> configs = Tools(6);
		InfiniteScrollToolSwapSelection selection = scroll.gameObject.AddComponent<InfiniteScrollToolSwapSelection>();
		selection.toolConfigList = new List<ToolConfigStatic>(configs);
		selection.spriteList = configs.Select(c => c.sprite).ToList();
		Host.Step();
		// After a rebuild with two tool configs for four slots, the slots keep showing configs 0
		// to 3.
		selection.toolConfigList = configs.Take(2).ToList();
		selection.ReBuild();
		Assert.Equal(new List<int> { 0, 1, 2, 3 }, ConfigOrder(slots, configs));

		// Rescaling sizes each slot from its sprite, of which there are only two now.
		selection.toolConfigList = new List<ToolConfigStatic>(configs);
		selection.spriteList = selection.spriteList.Take(2).ToList();
		selection.rescaleRectBasedOnSprite = true;
		selection.ReBuild();
		Assert.Equal(new List<int> { 0, 1, 2, 3 }, ConfigOrder(slots, configs));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ScrollLeavesASlotWithoutItsComponentsOutOfTheRowAndRebuildsAndRecyclesTheRest()
	{
		ScrollRect scroll = Scroll(Vector3.zero);
		List<RectTransform> slots = Slots(scroll);
		// Slot 1 loses its ActionObject and is dropped from the checked list; the remaining three
		// are expected to form the row by themselves.
		Object.DestroyImmediate(slots[1].GetComponent<ActionObject>());
		slots.RemoveAt(1);
		List<ToolConfigStatic> configs = Tools(6);
		InfiniteScrollToolSwap swap = scroll.gameObject.AddComponent<InfiniteScrollToolSwap>();
		swap.toolConfigList = new List<ToolConfigStatic>(configs);
		swap.spriteList = configs.Select(c => c.sprite).ToList();
		Host.Step();
		swap.ReBuild();
		// The three remaining slots show configs 0 to 2, left to right.
		Assert.Equal(new List<int> { 0, 1, 2 }, ConfigOrder(slots, configs));
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-1000, 0), 20);
		List<int> order = ConfigOrder(slots, configs);
		// After the drag, neighbouring slots still hold consecutive configs modulo 6.
		for (int i = 1; i < 3; i++) Assert.Equal((order[i - 1] + 1) % 6, order[i]);

		// The selection scroll, with more sprites than tools: the tools wrap after the fourth.
		ScrollRect selectionScroll = Scroll(new Vector3(0, 500, 0));
		List<RectTransform> elementSlots = ElementSlots(selectionScroll);
		// Here slot 2 loses its InfScrollToolSwapElement instead.
		Object.DestroyImmediate(elementSlots[2].GetComponent<InfScrollToolSwapElement>());
		elementSlots.RemoveAt(2);
		InfiniteScrollToolSwapSelection selection = selectionScroll.gameObject.AddComponent<InfiniteScrollToolSwapSelection>();
		selection.toolConfigList = configs.Take(4).ToList();
		selection.spriteList = configs.Select(c => c.sprite).ToList();
		Host.Step();
		selection.ReBuild();
		Assert.Equal(new List<int> { 0, 1, 2 }, ConfigOrder(elementSlots, configs));
		Host.Drag(selectionScroll.gameObject, Vector2.zero, new Vector2(-1000, 0), 20);
		order = ConfigOrder(elementSlots, configs);
		for (int i = 1; i < 3; i++) Assert.Equal((order[i - 1] + 1) % 4, order[i]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ScrollRebuiltAfterScrollingShowsTheNewToolsInOrderFromTheRowStart()
	{
		ScrollRect scroll = Scroll(Vector3.zero);
		List<RectTransform> slots = Slots(scroll);
		InfiniteScrollToolSwap swap = scroll.gameObject.AddComponent<InfiniteScrollToolSwap>();
		ScrollRect selectionScroll = Scroll(new Vector3(0, 500, 0));
		List<RectTransform> elementSlots = ElementSlots(selectionScroll);
		InfiniteScrollToolSwapSelection selection = selectionScroll.gameObject.AddComponent<InfiniteScrollToolSwapSelection>();
		ScrollRect images = Scroll(new Vector3(0, -500, 0));
		List<RectTransform> imageSlots = Slots(images);
		InfiniteScrollImageSwap imageSwap = images.gameObject.AddComponent<InfiniteScrollImageSwap>();
		List<ToolConfigStatic> configs = Tools(6), others = Tools(5);
		imageSwap.spriteList = configs.Select(c => c.sprite).ToList();
		swap.toolConfigList = new List<ToolConfigStatic>(configs);
		swap.spriteList = configs.Select(c => c.sprite).ToList();
		selection.toolConfigList = new List<ToolConfigStatic>(configs);
		selection.spriteList = configs.Select(c => c.sprite).ToList();
		Host.Step();
		// All three scrolls are moved 1000 left before the rebuild, so it starts from recycled
		// slot positions.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-1000, 0), 20);
		Host.Drag(selectionScroll.gameObject, Vector2.zero, new Vector2(-1000, 0), 20);
		Host.Drag(images.gameObject, Vector2.zero, new Vector2(-1000, 0), 20);

		swap.toolConfigList = new List<ToolConfigStatic>(others);
		swap.spriteList = others.Select(c => c.sprite).ToList();
		swap.ReBuild();
		selection.toolConfigList = new List<ToolConfigStatic>(others);
		selection.spriteList = others.Select(c => c.sprite).ToList();
		selection.ReBuild();
		imageSwap.spriteList = others.Select(c => c.sprite).ToList();
		imageSwap.ReBuild();
		// After the rebuild each row restarts at index 0 in its leftmost slot, whatever the scroll
		// offset was.
		Assert.Equal(new List<int> { 0, 1, 2, 3 }, ConfigOrder(slots, others));
		Assert.Equal(others.Take(4).Select(c => c.sprite), imageSlots.OrderBy(s => s.position.x).Select(s => s.GetComponent<Image>().overrideSprite));
		Assert.Equal(new List<int> { 0, 1, 2, 3 }, ConfigOrder(elementSlots, others));
		// Another slot's width to the left: the row runs on to tool 4.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-110, 0), 4);
		Host.Drag(selectionScroll.gameObject, Vector2.zero, new Vector2(-110, 0), 4);
		// Moving one slot further to the left, both tool rows now show configs 1 to 4.
		Assert.Equal(new List<int> { 1, 2, 3, 4 }, ConfigOrder(slots, others));
		Assert.Equal(new List<int> { 1, 2, 3, 4 }, ConfigOrder(elementSlots, others));
	}

	[Fact]
	public void StandaloneInfiniteScrollMovesTheChildPastALimitToTheOtherEnd()
	{
		ScrollRect scroll = Scroll(Vector3.zero);
		// Unrestricted, so the content follows the drag without clamping or an elastic pull-back.
		scroll.movementType = ScrollRect.MovementType.Unrestricted;
		// The children are centred at -100, 0 and 100.
		List<RectTransform> children = Enumerable.Range(0, 3).Select(i => Rect("C" + i, scroll.content, new Vector2(100, 100), new Vector3(-100 + 100 * i, 0, 0))).ToList();
		InfiniteScroll infinite = scroll.gameObject.AddComponent<InfiniteScroll>();
		// The limits are children of the view, not of the content, so they stay at x = 150 and x =
		// -150 while the content moves.
		infinite.limit1 = Rect("Right", scroll.transform, Vector2.zero, new Vector3(150, 0, 0));
		infinite.limit2 = Rect("Left", scroll.transform, Vector2.zero, new Vector3(-150, 0, 0));
		Host.Step();

		// A 60 px drag to the right puts child 2 at 160, past limit1, so it moves 300 to the other
		// end: 160 - 300 = -140.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(60, 0), 2);
		Host.Step();
		Assert.Equal(new[] { -140f, -40f, 60f }, new[] { children[2], children[0], children[1] }.Select(c => c.position.x));

		// A further 130 to the left would put child 2 at -140 - 130 = -270, past limit2, so it
		// moves 300 right, to 30.
		Host.Drag(scroll.gameObject, Vector2.zero, new Vector2(-130, 0), 2);
		Host.Step();
		Assert.Equal(new[] { -170f, -70f, 30f }, new[] { children[0], children[1], children[2] }.Select(c => c.position.x).ToArray());
	}

	[Fact]
	public void PagingScrollReportsThePageNearestTheCameraWhenItChanges()
	{
		// A main camera at the origin with z = -10; the test expects the visible page to be the
		// one nearest it.
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		RectTransform view = Rect("Pages", null, new Vector2(300, 100), Vector3.zero);
		ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
		scroll.vertical = false;
		scroll.content = Rect("Content", view, Vector2.zero, Vector3.zero);
		List<AOPageSetup> pages = new List<AOPageSetup>();
		for (int i = 0; i < 3; i++)
		{
			// Pages as wide as the 300 view, centred at -300, 0 and 300.
			RectTransform page = Rect("Page" + i, scroll.content, new Vector2(300, 100), new Vector3(-300 + 300 * i, 0, 0));
			AOPageSetup setup = page.gameObject.AddComponent<AOPageSetup>();
			setup.iconOb = Rect("Icon", page, Vector2.zero, Vector3.zero).gameObject;
			setup.iconOb.AddComponent<Image>();
			RectTransform tool = Rect("Tool", page, Vector2.zero, Vector3.zero);
			tool.gameObject.AddComponent<Image>();
			tool.gameObject.AddComponent<ActionObject>();
			setup.toolObList = new List<GameObject> { tool.gameObject };
			pages.Add(setup);
		}
		List<ToolPageConfigStatic> configs = new List<ToolPageConfigStatic>();
		// Four page configs for three pages, so scrolling brings config 3 onto a recycled page.
		for (int i = 0; i < 4; i++)
		{
			ToolPageConfigStatic config = ScriptableObject.CreateInstance<ToolPageConfigStatic>();
			config.iconTool = Tool("icon" + i, ActionObjectDefinitions.ActionObjectType.ICON);
			config.toolConfigList = new List<ToolConfigStatic> { Tool("tool" + i, ActionObjectDefinitions.ActionObjectType.NEEDLE) };
			configs.Add(config);
		}
		InfiniteScrollPagingToolGroupSwap paging = view.gameObject.AddComponent<InfiniteScrollPagingToolGroupSwap>();
		paging.toolPageConfigList = configs;
		List<AOPageSetup> changes = new List<AOPageSetup>();
		// Collects every page change; the first drag is expected to raise exactly one.
		paging.OnPageChange += changes.Add;
		Host.Step();
		// The selected tool of a page is tinted with the selected fabric's material over its own texture.
		Material fabric = new Material(Shader.Find("Colorize/HSL"));
		fabric.SetColor("_HSL", Color.red);
		configs[1].toolConfigList[0].material.mainTexture = new Texture2D(2, 2);
		// The page-1 tool is selected with the fabric material before the rebuild, which is
		// expected to keep that tint on the tool's Image.
		pages[1].toolObList[0].GetComponent<ActionObject>().Select(fabric);
		paging.ReBuild();
		// Page 1, centred at 0, is the visible page after the rebuild.
		Assert.Equal(1, paging.pageVisiblePivot);
		Assert.Same(configs[1].toolConfigList[0], pages[1].toolObList[0].GetComponent<ActionObject>().data);
		Material tinted = pages[1].toolObList[0].GetComponent<Image>().material;
		Assert.Equal(Color.red, tinted.GetColor("_HSL"));
		Assert.Same(configs[1].toolConfigList[0].material.mainTexture, tinted.mainTexture);

		// One page and a bit to the left: page 0 moves behind page 2 with config 3, page 2 is in view.
		Host.Drag(view.gameObject, Vector2.zero, new Vector2(-320, 0), 4);
		Assert.Equal(new[] { pages[2] }, changes);
		Assert.Same(pages[2], paging.GetVisibleAOPageSetup());
		Assert.Same(configs[3].iconTool.sprite, pages[0].iconOb.GetComponent<Image>().overrideSprite);
		// The visible page ends at x = 0, not at 300 - 320 = -20, where the drag alone would leave
		// it.
		Assert.Equal(0f, pages[2].transform.position.x, 3);
		Assert.Same(configs[2], paging.GetVisibleToolPageConfig());
		// One more: page 0, now showing config 3, is in view.
		Host.Drag(view.gameObject, Vector2.zero, new Vector2(-320, 0), 4);
		// After a second drag of the same size, page 0 is visible again but now bound to config 3.
		Assert.Same(pages[0], paging.GetVisibleAOPageSetup());
		Assert.Same(configs[3], paging.GetVisibleToolPageConfig());
	}

	// ---- J19: tasks ----

	static TaskConfig TaskOf(string id, params string[] toolIds)
	{
		TaskConfig config = ScriptableObject.CreateInstance<TaskConfig>();
		config.id = id;
		// Each listed tool id becomes a FABRIC tool config among the task's items.
		config.items = toolIds.Select(t => Tool(t, ActionObjectDefinitions.ActionObjectType.FABRIC)).ToList();
		return config;
	}

	static TaskProgress Used(params string[] ids)
	{
		TaskProgress progress = new TaskProgress();
		// Each id is added once, standing for a tool that has been used.
		foreach (string id in ids) progress.AddProgress(id);
		return progress;
	}

	// A level whose scene object holds a TaskManager over the given configs, with its button, loaded
	// through the GameManager: the payments catalogue (nothing bought: its config download goes to
	// a closed local port) and the GUI with the tasks pop-up are there before it.
	TaskManager Tasks(List<TaskConfig> configs, int taskSize)
	{
		Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", "http://127.0.0.1:9/");
		BuildPayments();
		Gui(Group(PopUpsDefinitions.POPUP_TASKS, false, LayerPrefab("TaskGUI"))).gameObject.SetActive(true);

		GameObject button = new GameObject("TaskButton");
		button.SetActive(false);
		TaskGUIBtn taskButton = button.AddComponent<TaskGUIBtn>();
		taskButton.button = button.AddComponent<Button>();
		// The button template is registered as a prefab; the tests then expect exactly one
		// TaskGUIBtn under the placeholder.
		Host.MakePrefab(button);
		TaskManager tasks = null;
		LoadScene("Tasks", scene =>
		{
			// The callback only configures the TaskManager; the tests expect a task to be drawn
			// already when LoadScene returns.
			tasks = scene.AddComponent<TaskManager>();
			tasks.btnPrefab = button;
			tasks.btnPlaceholder = new GameObject("Placeholder").transform;
			tasks.potentialTaskItems = configs;
			tasks.taskSize = taskSize;
		});
		return tasks;
	}

	// Configs whose tools are still to buy (the dress-up product) or free to use.
	static List<TaskConfig> Configs(int toBuy, int free)
	{
		List<TaskConfig> configs = new List<TaskConfig>();
		for (int i = 0; i < toBuy + free; i++)
		{
			TaskConfig config = TaskOf((i < toBuy ? "buy" : "free") + i, "fabric" + i, "pattern" + i);
			// Only each config's first item carries the purchase id: SCENE_DRESSUP for the first
			// toBuy configs, NONE for the rest.
			config.items[0].purchaseId = i < toBuy ? PurchaseDefs.SCENE_DRESSUP : PurchaseDefs.NONE;
			configs.Add(config);
		}
		return configs;
	}

	static int ToBuy(Task task)
	{
		// Counts the task items drawn from configs whose id begins with "buy".
		return task.taskItems.Count(t => t.id.StartsWith("buy"));
	}

	[Fact]
	public void GeneratedTaskIsDoneItemByItemThenShowsThePopUpAndIsRenewed()
	{
		// Eight configs, four of them to buy, and a task size of four.
		TaskManager tasks = Tasks(Configs(4, 4), 4);
		PopUpsManager popups = GUIControl.Instance.popupManager;
		int itemsDone = 0, tasksDone = 0;
		tasks.OnTaskItemDone += () => itemsDone++;
		tasks.OnTaskDone += () => tasksDone++;

		// The scene's start drew the task: half of it to buy, no config twice, and its button.
		Assert.Equal(4, tasks.currentTask.taskItems.Count);
		Assert.Equal(2, ToBuy(tasks.currentTask));
		Assert.Equal(4, tasks.currentTask.taskItems.Select(t => t.id).Distinct().Count());
		Assert.Single(tasks.btnPlaceholder.GetComponentsInChildren<TaskGUIBtn>());

		foreach (TaskItem item in tasks.currentTask.taskItems.ToList())
		{
			// Using every tool of an item completes it; the test expects three item events and one
			// task event, because the fourth item ends the task.
			tasks.UpdateCurrentTask(Used(item.data.items.Select(t => t.id).ToArray()));
		}
		Assert.Equal(3, itemsDone);
		Assert.Equal(1, tasksDone);
		Assert.Equal(PopUpsDefinitions.POPUP_TASKS, Opened());

		// Closing the pop-up hands over to a fresh task, nothing done.
		popups.currentGroupPopUps[0].BtnClose();
		// Waits up to 2 s of simulated time for the pop-up group to close and the manager to go
		// idle.
		Assert.True(Host.RunUntil(() => popups.currentGroup == null && popups.state == PopUpsManagerState.IDLE, 2f));
		Assert.Equal(4, tasks.currentTask.taskItems.Count);
		Assert.Equal(0, tasks.GetCurrentTaskItemsDone());
		Assert.Single(tasks.btnPlaceholder.GetComponentsInChildren<TaskGUIBtn>());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TaskChoiceTakesMorePurchaseItemsWhenFreeOnesRunShortAndNeedsEnoughConfigs()
	{
		TaskManager tasks = Tasks(Configs(4, 1), 4);
		// With only one free config for four items, three items come from the configs to buy.
		Assert.Equal(3, ToBuy(tasks.currentTask));
		Assert.Equal(4, tasks.currentTask.taskItems.Count);

		// With percentageOfPurchases at 0 and four free configs, no item to buy is drawn.
		tasks.percentageOfPurchases = 0;
		tasks.potentialTaskItems = Configs(1, 4);
		tasks.GenerateTask();
		Assert.Equal(0, ToBuy(tasks.currentTask));

		// Six items are asked for, but with no purchases allowed only four free configs exist, so
		// the task holds four.
		tasks.taskSize = 6;
		tasks.GenerateTask();
		Assert.Equal(4, tasks.currentTask.taskItems.Count);
	}

	// ---- J44: colour engine ----

	static Texture2D Pixels(params Color32[] pixels)
	{
		// One row of pixels, as wide as the number of colours given.
		Texture2D texture = new Texture2D(pixels.Length, 1);
		texture.SetPixels32(pixels);
		texture.Apply();
		return texture;
	}

	[Fact]
	public void CombineTexturesReplacesTheMaskedColourWithTheDestinationColour()
	{
		Color32 red = new Color32(255, 0, 0, 255), blue = new Color32(0, 0, 255, 255), white = new Color32(255, 255, 255, 255);
		Color32 half = new Color32(128, 128, 128, 255), clear = new Color32(0, 0, 0, 0);
		GameObject go = new GameObject("Bag");
		// Fields are set while the object is inactive, because components on an inactive object
		// are not awakened until it is activated.
		go.SetActive(false);
		Image image = go.AddComponent<Image>();
		image.sprite = NewSprite();
		CombineUIImage combine = go.AddComponent<CombineUIImage>();
		// Red pixels under the white mask become green; under the half-grey mask the green is
		// scaled to 128; blue is not a source colour and stays; the clear mask leaves alpha 0.
		combine.sourceBackgroundTexture = Pixels(red, red, blue, red);
		combine.sourceMaskTexture = Pixels(white, half, white, clear);
		combine.colorConfiguration = new List<ReplacingColors> { new ReplacingColors { sourceColor = red, destinationColor = new Color32(0, 255, 0, 255) } };
		go.SetActive(true);
		Host.Step();

		Color32[] baked = image.sprite.texture.GetPixels32();
		Assert.Equal(new Color32(0, 255, 0, 255), baked[0]);
		Assert.Equal(new Color32(0, 128, 0, 255), baked[1]);
		Assert.Equal(blue, baked[2]);
		Assert.Equal(0, baked[3].a);

		// Changes config 0's destination to yellow; Combine rebakes the texture, so masked red now
		// reads yellow and blue still stays.
		combine.ChangeColorDestination(0, new Color(1, 1, 0, 1));
		baked = combine.Combine().GetPixels32();
		Assert.Equal(new Color32(255, 255, 0, 255), baked[0]);
		Assert.Equal(blue, baked[2]);
	}

	[Fact]
	public void ColorizeComponentsPutTheirConfigurationIntoTheMaterial()
	{
		GameObject go = new GameObject("Wool");
		go.SetActive(false);
		Image image = go.AddComponent<Image>();
		image.sprite = NewSprite();
		image.material = new Material(Shader.Find("Colorize/HSL"));
		Colorize colorize = go.AddComponent<Colorize>();
		// h 120, s 100 and l 0 give pure green in _HSL; contrast and back colour are copied into
		// the material unchanged.
		colorize.colorConfiguration = new ColorConfiguration { h = 120, s = 100, l = 0, contrast = 1.5f, backColor = new Color32(10, 20, 30, 255) };
		go.SetActive(true);

		Assert.Equal(new Color(0, 1, 0, 1), image.material.GetColor("_HSL"));
		Assert.Equal(1.5f, image.material.GetFloat("_Contrast"));
		Assert.Equal((Color)new Color32(10, 20, 30, 255), image.material.GetColor("_BackColor"));
		Assert.Equal(0f, image.material.GetFloat("_ApplyPattern"));
		Texture2D pattern = new Texture2D(2, 2);
		// A pattern fills _Pattern and turns _ApplyPattern to 1; hue 0 gives pure red.
		colorize.ApplyColorConfiguration(new ColorConfiguration { h = 0, s = 100, l = 0, pattern = pattern });
		Assert.Same(pattern, image.material.GetTexture("_Pattern"));
		Assert.Equal(1f, image.material.GetFloat("_ApplyPattern"));
		Assert.Equal(new Color(1, 0, 0, 1), image.material.GetColor("_HSL"));
	}

	[Fact]
	public void ColorizeTextureBakesItsLayerWithThePureHueOfItsSettings()
	{
		Color32 grey = new Color32(100, 100, 100, 255);
		GameObject go = new GameObject("Sweater");
		go.SetActive(false);
		Image image = go.AddComponent<Image>();
		image.sprite = Sprite.Create(Pixels(grey, grey), new Rect(0, 0, 2, 1), new Vector2(0.5f, 0.5f));
		ColorizeTextureOnRun colorize = go.AddComponent<ColorizeTextureOnRun>();
		// One layer over the sprite's own two grey pixels, at hue 0 and full saturation.
		colorize.layers.Add(new Layer(image.sprite.texture) { h = 0, s = 100, l = 0 });
		go.SetActive(true);
		Host.Step();

		Assert.Equal(new Color(1, 0, 0, 1), colorize.combinationTexturesMaterial.GetColor("_HSL"));
		Assert.Equal(0f, colorize.combinationTexturesMaterial.GetFloat("_NormalFactor"));
		// The baked result is the new material's main texture, the Image uses that material, and
		// pixel 1 still reads grey.
		Assert.Same(colorize.destTexture, colorize.newMaterial.mainTexture);
		Assert.Same(colorize.newMaterial, image.material);
		Assert.Equal(grey, colorize.destTexture.GetPixels32()[1]);
	}

	[Fact]
	public void TexturePainterAndShaderControllerDriveTheirMaterialValues()
	{
		GameObject go = new GameObject("Painter");
		go.SetActive(false);
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		TexturePainter painter = go.AddComponent<TexturePainter>();
		painter.mat1 = new Material(Shader.Find("Colorize/HSL")) { mainTexture = new Texture2D(4, 2) };
		painter.mat2 = new Material(Shader.Find("Colorize/HSL")) { mainTexture = new Texture2D(4, 2) };
		painter.finalOperation = Shader.Find("Combination/Multiply");
		// HSL1's x and w components are expected in mat1 as _H and _Contrast.
		painter.HSL1 = new Vector4(30, 40, 50, 2);
		GameObject sliderGo = new GameObject("Slider");
		Material shared = new Material(Shader.Find("Colorize/ColorizeAll"));
		// The slider starts from the shared material's current _Contrast of 0.25.
		shared.SetFloat("_Contrast", 0.25f);
		Slider slider = sliderGo.AddComponent<Slider>();
		ShaderController controller = sliderGo.AddComponent<ShaderController>();
		controller.material = shared;
		controller.parameter = "_Contrast";
		go.SetActive(true);
		Host.Step();

		Assert.Equal(30f, painter.mat1.GetFloat("_H"));
		Assert.Equal(2f, painter.mat1.GetFloat("_Contrast"));
		Assert.Equal(4, painter.texture.width);
		Assert.NotNull(sprite.sprite);
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		sprite.GetPropertyBlock(block);
		Assert.Same(painter.texture, block.GetTexture("_MainTex"));

		Assert.Equal(0.25f, slider.value);
		// Moving the slider writes 0.75 back into the shared material; destroying the slider's
		// object restores 0.25.
		slider.value = 0.75f;
		Host.Step();
		Assert.Equal(0.75f, shared.GetFloat("_Contrast"));
		Object.Destroy(sliderGo);
		Host.Step();
		Assert.Equal(0.25f, shared.GetFloat("_Contrast"));
	}
}
