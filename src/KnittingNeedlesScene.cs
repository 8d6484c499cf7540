using UnityEngine;
using System.Collections;
using com.CYNORIX.GameManagerFramework.Base;

public class KnittingNeedlesScene : MKBScene
{
	// Make sure to properly set up the dynamicSetup in the inspector.
	[RedNull]
	public KnittingNeedlesSetup dynamicSetup;

	// Used to present customazible objects in the scene.
	[RedNull]
	public AdjustableObjectsManager accessoriesManager;


	/// <summary>
	/// InitializeScene runs before the state's InitState, so the setup exists when the state reads
	/// it.
	/// </summary>
	public override void Init()
	{
		base.Init();

		//setup ActionZone if present
		if (this.dynamicSetup != null)
		{
			this.dynamicSetup.InitializeScene();
			// Holds the level's post-init queue until the setup reports IsSetup.
			SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.AddFirst(WaitForInitializeScene);
		}
		
		//Set initial state
		currentState.InitState();

		AnalyticsManager.GetInstance().TrackPlayInScene();
	}
	
	private IEnumerator WaitForInitializeScene()
	{
		while (!this.dynamicSetup.IsSetup)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Removes itself so it does not run again on the next level.
		SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.RemoveFunc(WaitForInitializeScene);
	}

	/// <summary>
	/// States advance only on player actions, never on a timer.
	/// </summary>
	public void OnActionZoneDoAction()
	{
		currentState.UpdateState();
		if (currentState.IsFinishedState())
			ChangeSceneState(currentState.nextState);
	}
	
	public void ResetScene()
	{		
		this.dynamicSetup.ResetSetup();
	}
	
	public override void ActivateAll()
    {
        base.ActivateAll();
        //Inicializa el manejador de customizable parts (accesorios y UI de personalización)
        if (this.accessoriesManager != null)
        {
            this.accessoriesManager.ActivateAccessories();
        }
    }

    public override void DeactivateAll()
	{
        base.DeactivateAll();
        //Desactiva el manejador de customizable parts (accesorios y UI de personalización)
        if (this.accessoriesManager != null)
        {
            this.accessoriesManager.DeactivateAccessories();
        }
	}
	
	public override void GoHome()
	{
		// Reported as -1 when there is no TaskManager on this object.
		int score = -1;

		TaskManager taskManager = GetComponent<TaskManager>();
		if (taskManager != null)
		{
			score = taskManager.GetCurrentTaskItemsDone();
		}

		AnalyticsManager.GetInstance().TrackFinishPlayInScene(
			AnalyticsEndSceneResultType.NONE,
			score
		);

		base.GoHome();
	}
}
