/*
 * Abstract base for one pop-up notification: subclasses decide whether to show, load any content
 * and report readiness, while this class instantiates the prefab under a placeholder, orders it
 * among siblings and handles closing. ManageNotification re-arms the shown flag and calls
 * CheckShowNotification then LoadNotification; Update polls IsReadyToShow until it first returns
 * true and then shows. Closing plays an optional out animation, then destroys the instance and
 * calls NotificationFinished. A per-scene table of object names, built in Awake, chooses the
 * sibling index the pop-up takes.
 */
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

public abstract class NotificationController : MonoBehaviour {

	#region Serialized Variables

    [RedNullAttribute]
    public string notificationId;
    public GameObject prefab;
    public string doInAnimatorState;
    public string doOutAnimatorState;
    /// <summary>
    /// Per-scene names of objects the pop-up is placed beneath in sibling order; only the first
    /// entry for each scene name is used.
    /// </summary>
    public SceneObjectsNames[] relevantsGameObjectsNameInScene;

    #endregion

    #region Private Variables

    private Transform _popUpPlaceholder;
    private bool _showed;
    /// <summary>
    /// Non-null while a pop-up instance exists; ManageNotification refuses new requests until
    /// HandleOnClosed clears it.
    /// </summary>
    private GameObject _lastPrefabInstance;

	private Dictionary<string, string[]> gameObjectNameBySceneDict = new Dictionary<string, string[]> ();
    #endregion

    #region Unity Flow

    private void Awake()
    {
        FillDatabase();
    }

    private void Update()
    {
        // _showed is set even when ShowNotification gives up on bad configuration, so no retry
        // happens until ManageNotification is called again.
        if (!_showed && IsReadyToShow())
        {
            ShowNotification();
            _showed = true;
        }
    }

    #endregion

    #region Abstract Methods

    protected abstract bool CheckShowNotification(GameConfig genericConfig, PopUpNotificationParameters customParams);
    protected abstract void LoadNotification(GameConfig genericConfig, PopUpNotificationParameters customParams);
    protected abstract bool IsReadyToShow();
    protected abstract PopUpConfig GetPopUpConfig();
    protected abstract void NotificationFinished();

    #endregion

    #region Public Methods

    public void ManageNotification(Transform placeholder, GameConfig genericConfig, PopUpNotificationParameters customParams)
    {
        if (_lastPrefabInstance != null)
        {
            Debug.LogWarning("[NotificationController] Notificaction currently shown.");
            return;
        }

        // Resetting _showed re-arms Update; the placeholder is stored before the subclass checks
        // so ShowNotification can use it later.
        _showed = false;
        _popUpPlaceholder = placeholder;

        if (CheckShowNotification(genericConfig, customParams))
        {
            LoadNotification(genericConfig, customParams);
        }
    }

    public void CloseNotification()
    {
        if (_lastPrefabInstance != null)
        {
            // the play animation returns an IEnumerator. We need to play this in a coroutine
            Animator animator = _lastPrefabInstance.GetComponent<Animator>();
            if (animator != null && !string.IsNullOrEmpty(doOutAnimatorState))
            {
                // Destroying the instance and calling NotificationFinished wait for the out
                // animation's callback.
                StartCoroutine(animator.Play(doOutAnimatorState, HandleOnClosed));
            }
            else
            {
                HandleOnClosed();
            }
        }
    }


    #endregion

    #region Protected Methods

    protected virtual void ShowNotification()
    {
        if (_popUpPlaceholder == null || prefab == null)
        {
            Debug.LogWarning("[NotificationController] Wrong configuration. placeholder or pop up is null");
            return;
        }

        _lastPrefabInstance = GameObject.Instantiate(prefab);
        _lastPrefabInstance.transform.SetParent(_popUpPlaceholder);

        // SetParent keeps world transform by default, so local scale is reset to one afterwards.
        _lastPrefabInstance.transform.localScale = Vector3.one;

        // Sibling index of the earliest relevant object, so the pop-up sits under it; -1 leaves it
        // last, drawn on top.
        int order = GetOrderInPlaceholder();
        if (order >= 0)
        {
            _lastPrefabInstance.transform.SetSiblingIndex(order);
        }

        NotificationPopUpController popUpController = _lastPrefabInstance.GetComponent<NotificationPopUpController>();
        if (popUpController != null)
        {
            PopUpConfig config = GetPopUpConfig();
            // When the subclass returns no config, the instance stays up with no content setup and
            // no in animation.
            if (config != null)
            {
                popUpController.Configure(this, config);

                // start animation popup
                Animator animator = _lastPrefabInstance.GetComponent<Animator>();
                if (animator != null && !string.IsNullOrEmpty(doInAnimatorState))
                {
                    animator.Play(doInAnimatorState);
                }
            }
        }
        else
        {
            Debug.LogWarning("[NotificationController] Wrong configuration. NotificationPopUpController is null");
            return;
        }

    }

    #endregion

    #region Configure NotificationController By GameConfig

    private void FillDatabase()
    {
        // relevantsGameObjectsNameInScene must not be null, or the loop throws in Awake.
        gameObjectNameBySceneDict.Clear();
        string[] gameObjectsName;
        string sceneName;
		for (int i = 0; i < relevantsGameObjectsNameInScene.Length; i++) {
			sceneName = relevantsGameObjectsNameInScene[i].sceneName;
			gameObjectsName = relevantsGameObjectsNameInScene[i].gameObjectsName;
			if(!gameObjectNameBySceneDict.ContainsKey(sceneName)){
				gameObjectNameBySceneDict.Add (sceneName, gameObjectsName);
			}
		}
    }

    #endregion

    #region Private Methods

    private void HandleOnClosed()
    {
        // Clearing the reference lets ManageNotification accept the next request.
        Destroy(_lastPrefabInstance);
        _lastPrefabInstance = null;

        NotificationFinished();
    }

    /// <summary>
    /// Smallest sibling index among placeholder descendants whose names are listed for the loaded
    /// scene; matches at indices 4 and 2 give 2. Returns -1 when the scene has no names, but
    /// int.MaxValue when names exist and none are found.
    /// </summary>
    private int GetOrderInPlaceholder()
    {
        int order = -1;

        string[] gameObjectsName = GetRelevantsGameObjectsInScene();
        if (gameObjectsName != null && gameObjectsName.Length > 0)
        {
            order = int.MaxValue;
            int temp;
            string gameObjectName;
            List<GameObject> gameObjects;
            for (int i = 0; i < gameObjectsName.Length; i++)
            {
                gameObjectName = gameObjectsName[i];

                gameObjects = GameObjectUtils.FindGameObjectsNameInChild(_popUpPlaceholder, gameObjectName);
                if (gameObjects != null)
                {
                    temp = GetMinOrderInTransformOfGameObjects(gameObjects);
                    if (temp < order)
                    {
                        order = temp;
                    }
                }
            }
        }

        return order;
    }

    private string[] GetRelevantsGameObjectsInScene()
    {
        string[] gameObjectsName = null;
        // Keys must match Application.loadedLevelName exactly; the result is null when the scene
        // is absent.
        string levelName = Application.loadedLevelName;
		gameObjectNameBySceneDict.TryGetValue (levelName, out gameObjectsName);
		return gameObjectsName;
    }

    /// <summary>
    /// Returns -1 for null, int.MaxValue for an empty list, otherwise the lowest GetSiblingIndex.
    /// </summary>
    private int GetMinOrderInTransformOfGameObjects(List<GameObject> gameObjects)
    {
        if (gameObjects == null)
        {
            return -1;
        }

        int min = int.MaxValue;
        int temp;
        Transform gameObjectTransform;
        for (int i = 0; i < gameObjects.Count; i++)
        {
            gameObjectTransform = gameObjects[i].transform;
            temp = gameObjectTransform.GetSiblingIndex();
            if (temp < min)
            {
                min = temp;
            }
        }

        return min;
    }

    #endregion
}
