using UnityEngine;

public class KnittingNeedlesSetup : KnitSetup
{
	#region Monobehaviour Callbacks

	/// <summary>
	/// Subscribed in Start and removed in OnDestroy.
	/// </summary>
	void Start()
	{
		horizontalScroll.OnPageChange += OnVisibleToolChange;
	}

	protected override void OnDestroy()
	{
		horizontalScroll.OnPageChange -= OnVisibleToolChange;
				
		// Always call the parent implementation. 
		base.OnDestroy();
	}

	#endregion

	#region Public Methods
	
	// Gets called when all validations have run.
	public override void 
	InitializeActionZone()
	{
		// Always call the parent implementation. 
		base.InitializeActionZone();

		// ActionObject in memory.
		ActionObject pattern = this.GetPatternAOOnInit();
		ActionObject fabric = this.GetFabricAOOnInit();
		
		// Get the ActionObject in the current page which is shown.
		AOPageSetup visibleAOPage = horizontalScroll.GetVisibleAOPageSetup();

		// GameObject in memory.
		GameObject currentTool = visibleAOPage.commonToolData as GameObject;

		// ActionObject in memory will be sent to every component to make sure they all initialized.
		this.actionZone.fabricOnInit = fabric;
		// The tool prefab must be set before Initialize, which builds the needle from it.
		this.actionZone.patternOnInit = pattern;

		(this.actionZone as KnittingNeedlesActionZone).prefabKnittingNeedle = currentTool;
		
		// Custom initialization.
		this.actionZone.Initialize();
	}

	#endregion

	/// <summary>
	/// Only records the prefab; the needle is rebuilt on the next pattern change, not when
	/// scrolling.
	/// </summary>
	private void OnVisibleToolChange(AOPageSetup page)
	{
		if (page != null)
		{
			(this.actionZone as KnittingNeedlesActionZone).prefabKnittingNeedle = page.commonToolData as GameObject;
		}
	}
}
