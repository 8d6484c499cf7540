/*
 * Drives the task button. A click opens the task popup, a finished item fires an animator trigger,
 * a finished task reopens the popup and plays a sound, and an idle interest animation fires every
 * interestTime seconds. TaskManager creates the button and calls Setup, which wires the click and
 * both manager events. OnDestroy removes them again.
 */
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;

public class TaskGUIBtn : MonoBehaviour
{
    [RedNullAttribute] public Button button;
    [RedNullAttribute] public Animator animator;
  	private bool _configured = false;

    /// <summary>
    /// Seconds of unscaled time between interest animations.
    /// </summary>
    [Range(1, 60)]
    public float interestTime;
    
    /// <summary>
    /// Counted up in Update, and set back to zero when the interest trigger fires or a task is
    /// done.
    /// </summary>
    public float _time = 0;
    
    private TaskManager _taskManager;

    private Image[] _images;

    public bool useInterestAnim = true;
    public string interestTrigger = string.Empty;
    public string taskItemDoneTrigger = string.Empty;
    
    public void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        ResetTimer();

        // Images are collected once here, so SetVisible called before Start has no effect.
        _images = GetComponentsInChildren<Image>();
    }
	
    public void Setup( TaskManager t )
    {
        _taskManager = t;
        // Each call to Setup adds one more click listener and one more subscription to each event.
        button.onClick.AddListener( _taskManager.ShowPopup );
        _taskManager.OnTaskItemDone += OnTaskItemDone;
        _taskManager.OnTaskDone += OnTaskDone;      
    }

    public void SetVisible (bool visible)
    {
        if( _images != null )
        {
            for( int i = 0; i < _images.Length; ++i )
            {
                _images[ i ].enabled = visible;
            }
        }      
    }
	
	public void OnTaskDone()
    {
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState( PopUpsDefinitions.POPUP_TASKS);
        ResetTimer();

        // Audio plays only when the current scene is an MKBScene.
        MKBScene _mkb = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
        if (_mkb != null)
        {
            _mkb.PlayAudio("OnTaskDone");
        }
    }

    public void OnTaskItemDone()
    {
        if( animator != null  )
        {
            animator.SetTrigger( taskItemDoneTrigger );
        }
    }

    public void OnInterest()
    {
        if( animator != null && interestTrigger != string.Empty )
        {
            animator.SetTrigger( interestTrigger );
            ResetTimer();
        }
    }

    void Update ()
    {
				if( useInterestAnim )
        {
            // Unscaled time keeps the timer running even when the time scale is zero.
            _time += Time.unscaledDeltaTime;
            if( _time >= interestTime )
            {
                // OnInterest resets the timer only when it actually sets a trigger.
                OnInterest();
            }
        }
    }

    void ResetTimer()
    {
        _time = 0;
    }

    void OnDestroy()
    {
        if( button != null )
        {
            // This removes every click listener, including any added outside Setup.
            button.onClick.RemoveAllListeners();
        }
        if( _taskManager != null )
        {
            _taskManager.OnTaskItemDone -= OnTaskItemDone;
            _taskManager.OnTaskDone -= OnTaskDone;
        }
        _taskManager = null;
    }
}
