using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Knitting step; ends once the action zone reports the knit finished.
/// </summary>
public class SewingMachineKnitState : SceneStateBase
{
	// Stores a ref to the Scene to handle state movements.
	private SewingMachineScene _sceneRef;
    
	public override void InitState()
	{
		base.InitState();

        // Store a ref to the current Scene loaded.
		this._sceneRef = 
			(SewingMachineScene) SingletonGameObject<GameManager>.Instance.currentScene;
    }
    
	/// <summary>
	/// Polled only through OnActionZoneDoAction after each player action.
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
