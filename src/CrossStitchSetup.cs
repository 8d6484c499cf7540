/*
 * Keeps the cross-stitch action zone's needle prefab matched to the visible scroll page, whose
 * commonToolData holds the needle prefab. At action-zone initialization it takes the starting
 * pattern, fabric and needle, then calls Initialize.
 */
using UnityEngine;

public class CrossStitchSetup : KnitSetup {
	
	private void Start()
	{
		horizontalScroll.OnPageChange += OnVisibleToolChange;
	}
	
	
	protected override void OnDestroy()
	{
		horizontalScroll.OnPageChange -= OnVisibleToolChange;
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// Initializes the action zone, overriden to init crossstich with needle AO
	/// </summary>
	public override void InitializeActionZone() {

		base.InitializeActionZone();

		AOPageSetup visibleAOPage = horizontalScroll.GetVisibleAOPageSetup();
		ActionObject patternOnInit = GetPatternAOOnInit ();
		GameObject needleOnInit = visibleAOPage.commonToolData as GameObject;
		ActionObject fabricAOOnInit = GetFabricAOOnInit();

		actionZone.fabricOnInit = fabricAOOnInit;
		actionZone.patternOnInit = patternOnInit;
		((CrossStitchActionZone) actionZone).prefabNeedle = needleOnInit;

		// Called last because CreateNeedle instantiates the prefabNeedle assigned just above.
		actionZone.Initialize ();
	}
	private void OnVisibleToolChange(AOPageSetup page) {

		if (page != null)
			((CrossStitchActionZone) actionZone).prefabNeedle = page.commonToolData as GameObject;
	}

	} 
