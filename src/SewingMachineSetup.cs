using UnityEngine;

public class SewingMachineSetup : KnitSetup
{
	#region Monobehaviour Callbacks

	/// <summary>
	/// Unsubscribed in OnDestroy.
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
		// The machine prefab must be set before Initialize builds it.
		this.actionZone.patternOnInit = pattern;
		(this.actionZone as SewingMachineActionZone).prefabMachine = currentTool;

		// Custom initialization.
		this.actionZone.Initialize();
	}
	#endregion

	/// <summary>
	/// Just stores the prefab; the machine swaps on the next pattern change.
	/// </summary>
	private void OnVisibleToolChange(AOPageSetup page)
	{
		if (page != null)
		{
			(this.actionZone as SewingMachineActionZone).prefabMachine = page.commonToolData as GameObject;
		}
	}
}
