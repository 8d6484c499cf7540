/*
 * Builds a task of randomly picked items for the scene, mixing items that need a purchase with
 * items that don't. It takes reported progress and raises events as items and the whole task
 * finish. GenerateTask runs on scene init when autoStart is set, and creates the task button once.
 * UpdateCurrentTask compares done counts before and after an update to pick which event to raise.
 * A finished task subscribes to the popup manager's all-closed event, whose handler unsubscribes
 * and generates the next task. OnDestroy clears the task, drops that subscription and destroys the
 * button.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class TaskManager : ScenePlug
{
    /// <summary>
    /// The value is handed to currentTask.UpdateProgress on every update.
    /// </summary>
    [TooltipAttribute("if TRUE every Progress should be exactly the items contained in our Task")]
    public bool allowProgressOverflow = false;
    
    [RedNullAttribute] public GameObject btnPrefab;
    [RedNullAttribute] public Transform btnPlaceholder;
        
    TaskGUIBtn _taskGUIBtn = null;
    
    /// <summary>
    /// Counts the GenerateTask calls that ran to the end.
    /// </summary>
    int _taskSetupCount = 0;

    public delegate void OnTaskDoneDelegate();
    public event OnTaskDoneDelegate OnTaskDone;

    public delegate void OntaskItemDoneDelegate();
    public event OntaskItemDoneDelegate OnTaskItemDone;

    public delegate void OnTaskSetupDelegate();
    public event OnTaskSetupDelegate OnTaskSetup;

    public bool autoStart = true;
    public List<TaskConfig> potentialTaskItems = null;
    public Task currentTask = null;
    /// <summary>
    /// Items per task; GenerateTask does nothing when the pool holds fewer configs than this.
    /// </summary>
    public int taskSize = 5;

    /// <summary>
    /// Share of taskSize, in percent, aimed at configs that still need a purchase.
    /// </summary>
    [Range(0 , 100)]
    public int percentageOfPurchases = 50;

    private  Dictionary<string, int> _taskHistory = new Dictionary<string, int>();

    protected override void OnSceneInit(BaseScene scene)
    {
        base.OnSceneInit(scene);
        if ( autoStart )
        {
            GenerateTask();
        }
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(currentTask != null )
        {
            currentTask.ClearTask();
        }
        currentTask = null;

        // exists is checked before Instance is used during teardown.
        if( SingletonGameObject<GUIControl>.exists && SingletonGameObject<GUIControl>.Instance.popupManager != null )
        {
            SingletonGameObject<GUIControl>.Instance.popupManager.OnAllClosed -= OnPopupClose;
        }

        if( _taskGUIBtn != null )
        {
            Destroy( _taskGUIBtn.gameObject );
        }     
    }

    bool IsIdPurchased( PurchaseDefs purchaseEnum )
    {
        string purchaseId = PurchaseUtils.GetPurchaseId( purchaseEnum );
        return SingletonGameObject<PaymentsManager>.Instance.IsPaymentPurchased(purchaseId);
    }
        
    /// <summary>
    /// True when at least one item of the config is not purchased yet; a config with no items
    /// counts as needing no purchase.
    /// </summary>
    bool ImplyTaskConfigPurchase( TaskConfig t )
    {
        for ( int i = 0; i < t.items.Count; ++i )
        {
            if (!IsIdPurchased( t.items[ i ].purchaseId ))
            {
                
                return true;
            }
        }
        return false;
    }

    int SelectRandomTaskIndex( List<TaskConfig> _t )
    {    
        // Range with int bounds excludes the upper bound, so any result is a valid index of a
        // non-empty list.
        return UnityEngine.Random.Range( 0, _t.Count );
    }

    public void GenerateTask()
    {
        // Because taskSize never exceeds the pool size past this point, both counts computed below
        // can always be filled.
        if( taskSize > potentialTaskItems.Count )
        {
            Debug.LogWarning( "" + 
                "[TaskManager] taskSize > potentialTaskItems" );
            return;
        }

        List<TaskConfig> _tcsPurchases = new List<TaskConfig>();
        List<TaskConfig> _tcsNoPurchases = new List<TaskConfig>();

        for (int i = 0; i < potentialTaskItems.Count; ++i )
        {
            if( ImplyTaskConfigPurchase( potentialTaskItems[ i ] ) )
            {
                _tcsPurchases.Add( potentialTaskItems[ i ] );
            }
            else
            {
                _tcsNoPurchases.Add( potentialTaskItems[ i ] );
            }
        }

        Debug.Log( string.Format( "" +
            "Tareas que implican compra {0}", _tcsPurchases.Count ) );

        Debug.Log( string.Format( "" +
           "Tareas que NO implican compra {0}", _tcsNoPurchases.Count ) );

        // The task is reused and cleared rather than replaced, so existing references to it stay
        // valid.
        if ( currentTask == null )
        {

            currentTask = new Task();
        }
        else
        {
            currentTask.ClearTask();
        }

        // Cuantas tareas de compra cogeremos 
        int _numOfPurchasesTasks = Mathf.FloorToInt( taskSize * percentageOfPurchases / 100 );
        // No pueden salir mas tareas de compra de las posibles
        _numOfPurchasesTasks = Mathf.Min( _numOfPurchasesTasks, _tcsPurchases.Count );
        // Si no llegamos a las tareas que queremos ponemos las que falten como tareas no de compra
        int _numOfNoPurchaseTasks = taskSize - _numOfPurchasesTasks;
        // A shortfall on the no-purchase side moves to the purchase side. Example: taskSize 5 at
        // 50 percent gives 5 * 50 / 100 = 2 by integer division. With 4 purchase configs and 2
        // others, no-purchase wants 3 but has 2, so the counts become 3 and 2. The total never
        // exceeds the pool, so the purchase count never exceeds its list.
        if( _numOfNoPurchaseTasks > _tcsNoPurchases.Count )
        {
            _numOfPurchasesTasks += _numOfNoPurchaseTasks - _tcsNoPurchases.Count;
            _numOfNoPurchaseTasks = _tcsNoPurchases.Count;
        }

        Debug.Log( string.Format( "" +
             "Numero de tareas que implican compra que cogeremos: {0}", _numOfPurchasesTasks ) );
        Debug.Log(string.Format( "" +
            "Numero de tareas que NO implican compra que cogeremos: {0}", _numOfNoPurchaseTasks));

        int _rnd = 0;
        // Primero las que implican compra
        for ( int i = 0; i < _numOfPurchasesTasks; ++i )
        {
            // Each picked config is removed from its list, so a config appears at most once per
            // task.
            _rnd = SelectRandomTaskIndex( _tcsPurchases );
            TaskItem _t = new TaskItem( _tcsPurchases[_rnd].id , _tcsPurchases[_rnd] );
            _tcsPurchases.RemoveAt( _rnd );
            currentTask.AddTaskItem( _t );
        }

        // Luego las que no
        for ( int i = 0; i < _numOfNoPurchaseTasks; ++i)
        {
            _rnd = SelectRandomTaskIndex( _tcsNoPurchases );
            TaskItem _t = new TaskItem( _tcsNoPurchases[_rnd].id, _tcsNoPurchases[_rnd] );
            _tcsNoPurchases.RemoveAt( _rnd );
            currentTask.AddTaskItem(_t);
        }


    
        // The button is created only on the first successful call.
        InstantiateButton();
        _taskSetupCount++;
    }

    public void UpdateCurrentTask( TaskProgress progress )
    {
        if ( currentTask== null )
        {
            Debug.LogWarning( string.Format( "" + "[TaskManager] currentTask == NULL" ) );
            return;
        }

       // Count taken before updating so a newly finished item, or a newly finished task, can be
       // detected.
       int doneCount = currentTask.GetTaskItemsDoneCount();
        currentTask.UpdateProgress( progress, allowProgressOverflow );

        // The task event is considered only when the task reports done and at least one item was
        // not done before this update, so further progress after completion raises nothing.
        if ( IsCurrentTaskDone() && doneCount < currentTask.taskItems.Count )
        {

            if(OnTaskDone != null )
            {
                // The popup subscription is made only when something listens to OnTaskDone, so
                // without listeners no next task is generated.
                SingletonGameObject<GUIControl>.Instance.popupManager.OnAllClosed += OnPopupClose;
                OnTaskDone();
            }
           
        }
        else if( doneCount < currentTask.GetTaskItemsDoneCount() && OnTaskItemDone != null )
        {
            // Otherwise, the item event fires when the done count has grown.
            OnTaskItemDone.Invoke();
        }
    }

    public bool IsCurrentTaskDone()
    {
        if( currentTask == null )
        {
            Debug.LogWarning( string.Format( "" + "[TaskManager] currentTask == NULL" ) );
            // With no task at all, this reports done.
            return true;
        }
        return currentTask.Done;
    }

    public int GetCurrentTaskItemsDone()
    {
        if (currentTask == null)
        {
            Debug.LogWarning(string.Format("" + "[TaskManager] currentTask == NULL"));
            // -1 marks a missing task, distinct from zero done items.
            return -1;
        }
        return currentTask.GetTaskItemsDoneCount();
    }
    
    public void ShowPopup()
    {
        // The popup opens only for a task that has items.
        if (currentTask != null && currentTask.taskItems.Count>0 )
        {
            SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState( PopUpsDefinitions.POPUP_TASKS);
            AnalyticsManager.GetInstance().TrackScreen(AnalyticsScreen.CHECKLIST);
        }
    }

    public void OnPopupClose()
    {
        // A one-shot handler: it removes itself before building the next task.
        SingletonGameObject<GUIControl>.Instance.popupManager.OnAllClosed -= OnPopupClose;
        GenerateTask();
    }

    public void SetButtonVisible(bool visible)
    {
        
        Debug.Log("<color=red>SetButtonVisibleFalse</color>");
        if( _taskGUIBtn != null )
        {
            Debug.Log("<color=red>SetButtonVisibleFalse</color>");
            _taskGUIBtn.SetVisible( visible );
        }
    }
    
    /////// Instantiates Button's task
    private void InstantiateButton()
    {
        if (btnPrefab == null)
        {
            Debug.LogWarning(string.Format("" +
                "[TaskManager] btnPrefab == NULL"));
            return;
        }

        if (btnPlaceholder == null)
        {
            Debug.LogWarning(string.Format("" +
                "[TaskManager] btnPlaceholder == NULL"));
            return;
        }

        // Later calls keep the existing button.
        if (_taskGUIBtn == null)
        {
            GameObject _btnGO = Instantiate(btnPrefab,
                Vector3.zero, Quaternion.identity);

            _taskGUIBtn = _btnGO.GetComponent<TaskGUIBtn>();

            if (_taskGUIBtn == null)
            {
                // A prefab without TaskGUIBtn is destroyed, and the next GenerateTask tries again.
                Destroy(_btnGO);
            }
            else
            {
                // Passing false keeps the prefab's local transform values relative to the
                // placeholder.
                _btnGO.transform.SetParent(btnPlaceholder, false);
                _btnGO.transform.localScale = Vector3.one;

                _taskGUIBtn.Setup(this);
            }
        }
    }
}
