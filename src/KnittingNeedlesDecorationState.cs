using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Decoration step: the first pattern choice ends it and resets the scene for another knit.
/// </summary>
public class KnittingNeedlesDecorationState : SceneStateBase
{
	// Stores a ref to the Scene to handle state movements.
	private KnittingNeedlesScene _sceneRef;

	public override void InitState()
	{
		base.InitState();

		// Store a ref to the current Scene loaded.
		this._sceneRef = 
			(KnittingNeedlesScene) SingletonGameObject<GameManager>.Instance.currentScene;

		// Setup scene for the decoration activity.
		this._sceneRef.dynamicSetup.PrepareDecorationSetup();

		// Subscribe to any change on the ActionZone.
		_sceneRef.dynamicSetup.actionZone.OnPatternChangedEvent += OnPatternChanged;

	}

	public override void FinishState()
	{
		base.FinishState();

		// Reset before unsubscribing, so a pattern event raised by the reset still sets
		// stateFinished on this state.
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
		// Any pattern choice ends decoration; the scene picks the next state on its next action.
		this.stateFinished = true;
	}
}
