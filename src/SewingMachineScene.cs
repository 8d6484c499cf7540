using UnityEngine;
using System.Collections;
using com.CYNORIX.GameManagerFramework.Base;

public class SewingMachineScene : MKBScene
{
	// Make sure to properly set up the dynamicSetup in the inspector.
	[RedNull]
	public KnitSetup dynamicSetup;

	// Used to present customazible objects in the scene.
	[RedNull]
	public AdjustableObjectsManager accessoriesManager;


	/// <summary>
	/// Setup initializes before the first state, which reads dynamicSetup.
	/// </summary>
	public override void Init()
	{
		base.Init();

		//setup ActionZone if present
		if (this.dynamicSetup != null)
		{
			this.dynamicSetup.InitializeScene();
			// Post-init queue waits until the setup finishes.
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
		
		// Removes itself so it is not queued again.
		SingletonGameObject<GameManager>.Instance.AfterInitLevelCoroutine.RemoveFunc(WaitForInitializeScene);
	}

	/// <summary>
	/// The state machine advances only on player actions.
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
        // Defaults to -1 when no TaskManager is attached.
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
