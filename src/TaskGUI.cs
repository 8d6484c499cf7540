/*
 * Shows the current task of the scene's TaskManager by handing each task item to a TaskItemGUI.
 * The manager is found through the GameManager's current scene on first need and then cached.
 * ReDraw runs at Start and can be called again when the task changes.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class TaskGUI : MonoBehaviour
{
    public TaskItemGUI[] taskItemGUIs;
    public BaseScene currentScene = null;
    public TaskManager taskManager = null;

    Task _task = null;

    public TaskGUI(){}

    void Start ()
    {
        if( taskItemGUIs.Length == 0 )
        {
            // An empty inspector array is filled with every TaskItemGUI below this object.
            taskItemGUIs = GetComponentsInChildren<TaskItemGUI>();
        }
        ReDraw();
    }
	
    void GetTaskManager()
    {
        if(currentScene == null )
        {
            // The scene is fetched only when none was set in the inspector.
            currentScene = SingletonGameObject<GameManager>.Instance.currentScene;            
        }
        if(currentScene != null )
        {
            taskManager = currentScene.gameObject.GetComponent<TaskManager>();
            if( taskManager == null )
            {
                Debug.LogWarning( string.Format( "" + "[TaskGUI] Imposible to get TaskManager" ) );
            }
        }
    }

    public void ReDraw()
    {
        if( taskManager == null )
        {
            GetTaskManager();
        }
        if( taskManager != null )
        {
            _task = taskManager.currentTask;
            if( _task == null )
            {
                Debug.LogWarning( string.Format( "" + "[TaskGUI] TaskManager.currentTask == NULL" ) );
                return;
            }

            // Items are matched to GUIs by index, so there must be at least as many TaskItemGUIs
            // as task items; any extra GUIs are left as they were.
            for( int i = 0; i < _task.taskItems.Count; ++i )
            {
                taskItemGUIs[ i ].SetTaskItem( _task.taskItems[ i ] , true);
                taskItemGUIs[ i ].ReDraw();
            }
        }
    }

    void OnDestroy()
    {
        currentScene = null;
        taskManager = null;
    }
}
