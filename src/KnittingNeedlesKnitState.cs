using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Knitting step; ends when the action zone reports the knit finished.
/// </summary>
public class KnittingNeedlesKnitState : SceneStateBase
{
	// Stores a ref to the Scene to handle state movements.
	private KnittingNeedlesScene _sceneRef;
    
	public override void InitState()
	{
		base.InitState();

        // Store a ref to the current Scene loaded.
		this._sceneRef = 
			(KnittingNeedlesScene) SingletonGameObject<GameManager>.Instance.currentScene;
    }
    
	/// <summary>
	/// Runs only when the scene forwards a player action, not every frame.
	/// </summary>
	public override void UpdateState()
	{
        // Sanity check.
        if (this._sceneRef == null)
        {
            Debug.LogWarning("[KnitState] _sceneRef == NULL");
            return;
        }

        bool knitIsFinished = this._sceneRef.dynamicSetup.actionZone.IsKnitFinished();

        if (knitIsFinished)
        {
            stateFinished = true;
        }
    }

	public override void FinishState()
	{
		base.FinishState();

        // Remove scene ref.
        this._sceneRef = null;
    }
}
