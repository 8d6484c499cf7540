using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Same flow as the needle decoration state: a pattern choice ends it and resets the scene.
/// </summary>
public class SewingMachineDecorationState : SceneStateBase
{
	// Stores a ref to the Scene to handle state movements.
	private SewingMachineScene _sceneRef;

	public override void InitState()
	{
		base.InitState();

		// Store a ref to the current Scene loaded.
		this._sceneRef = 
			(SewingMachineScene) SingletonGameObject<GameManager>.Instance.currentScene;

		// Setup scene for the decoration activity.
		this._sceneRef.dynamicSetup.PrepareDecorationSetup();

		// Subscribe to any change on the ActionZone.
		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent += OnPatternChanged;

	}

	public override void FinishState()
	{
		base.FinishState();

		// Reset before unsubscribing; events raised by the reset still set stateFinished here.
		this._sceneRef.ResetScene();

		// Unsubscribe. Do not listen to pattern changes.
		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent -= OnPatternChanged;

		// Remove scene ref.
		this._sceneRef = null;
	}
	
	/// <summary>
	/// Gets called when the user has selected a pattern or decoration to apply.
	/// </summary>
	private void OnPatternChanged(ActionObject patternObject)
	{
		this.stateFinished = true;
	}
}
