/*
 * Schedules pop-up notifications per scene from the game config. Start indexes child
 * NotificationController components by id and subscribes to GameConfigManager's fetch event; each
 * time that fires with a loaded config, Configure rebuilds a scene-to-entries table from active
 * notifications and runs the current scene's entries. After the first successful Configure, every
 * scene load does the same: controllers not listed for the scene are deactivated, and each listed
 * entry waits out its delay, counted from the last scene load, before going to its controller with
 * the config and parameters. Entries marked once per scene and session are gated by a persisted
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

[RequireComponent(typeof(GameConfigManager))]
public class NotificationManager : MonoBehaviour
{

    #region Private Variables

    private NotificationController[] _notifications;
	private GameConfigManager _gameConfigManager;
    private GameConfig _gameConfig;
	
    private bool _ready = false;
    /// <summary>
    /// Real-time mark of the last scene load; delays subtract time already spent in the scene. It
    /// is zero until the first OnLevelWasLoaded, so the first scene counts from app start.
    /// </summary>
    private float _timeMarkLevelLoaded;

    /// <summary>
    /// Scene name to the entries to run there; a notification with several scene entries appears in
    /// several lists.
    /// </summary>
    private Dictionary<String, List<SceneNotificationConfig>> _activesScenesNotifConfigBySceneDict = new Dictionary<String, List<SceneNotificationConfig>>();
    /// <summary>
    /// Notification id to controller; the first valid controller for an id wins.
    /// </summary>
    private Dictionary<String, NotificationController> _notifControllersByNotifIdDict = new Dictionary<String, NotificationController>();
    #endregion

    #region Unity Flow

    private void Start()
    {
		_gameConfigManager = GetComponent<GameConfigManager> ();
		_notifications = GetComponentsInChildren<NotificationController>();
		
		// Configure may run several times, once per fetch callback, including refetches on resume.
		_gameConfigManager.OnGetConfigFromServer += Configure;

        Initialize();
    }

	private void OnDestroy(){
		_gameConfigManager.OnGetConfigFromServer -= Configure;
	}
	
    private void OnLevelWasLoaded(int level)
    {
        // The mark is taken even before configuration so later delays stay relative to this load.
        _timeMarkLevelLoaded = Time.realtimeSinceStartup;
        // Until Configure succeeds, scene loads are ignored; the first Configure handles the scene
        // current at that time.
        if (!_ready)
        {
            return;
        }

        ManageNotifications();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns without changing _ready when no config is loaded; otherwise rebuilds the table and
    /// re-handles the current scene, so a refetch schedules its notifications again.
    /// </summary>
    public void Configure()
    {
		if(_gameConfigManager.localConfig == null || _gameConfigManager.localConfig.config == null)
		{
			return;
		}
        FillGameConfigDatabase();

        ManageNotifications();

        _ready = true;
	}

    #endregion

    #region Configure NotificationsManager With BoardConfig

    private void Initialize()
    {
        FillNotificationControllerDatabase();
    }

    private void FillNotificationControllerDatabase()
    {
        if (_notifications == null)
        {
            Debug.LogWarning("[NotificationManager] not notifications configured");
            return;
        }

        _notifControllersByNotifIdDict.Clear();
        NotificationController notification;
        for (int i = 0; i < _notifications.Length; i++)
        {
            notification = _notifications[i];
            // A controller needs a non-empty unique id and a prefab; others are logged and left
            // out of the table, so activation and scheduling skip them.
            if (!string.IsNullOrEmpty(notification.notificationId) &&
                !_notifControllersByNotifIdDict.ContainsKey(notification.notificationId) &&
                notification.prefab != null)
            {
                _notifControllersByNotifIdDict.Add(notification.notificationId, notification);
            }
            else
            {
                Debug.LogWarning("[NotificationManager] Wrong configuration. Notification controller wrong configured");
            }
        }
    }

    private void FillGameConfigDatabase()
    {
        _gameConfig = _gameConfigManager.localConfig.config;
        // Returns before clearing, so a config without a notification list keeps the previous
        // table.
        if (_gameConfig == null || _gameConfig.notificationsList == null)
        {
            return;
        }

        _activesScenesNotifConfigBySceneDict.Clear();

        PopUpNotificationConfig notif;
        List<SceneNotificationConfig> listPopUpNotifConfig;
        SceneNotificationConfig sceneNotifConfig;
        for (int i = 0; i < _gameConfig.notificationsList.Length; i++)
        {
            notif = _gameConfig.notificationsList[i];
            // A null entry stops the whole build, keeping entries already added and dropping the
            // rest.
            if (notif == null)
            {
                Debug.LogWarning("[NotificationManager] Wrong configuration. notification config null");
                return;
            }

            bool isActive = false;
            // Whether a notification is active is decided by activeAndroid alone.
            isActive = notif.activeAndroid;

            if (!isActive)
                continue;

			// scenesConfig must be non-null for active notifications; each entry with a scene name
			// becomes its own SceneNotificationConfig.
			foreach (PopUpNotificationSceneConfig popUpNotifConfig in notif.scenesConfig)
            {
                if (!string.IsNullOrEmpty(popUpNotifConfig.sceneName) && !string.IsNullOrEmpty(notif.notificationId))
                {
                    // Create an unique instance of Scene-NotificationId.
					sceneNotifConfig = new SceneNotificationConfig(notif.notificationId, popUpNotifConfig.sceneName, popUpNotifConfig.time, notif.showOncePerSceneAndSession, notif.customParams);
                    if (_activesScenesNotifConfigBySceneDict.TryGetValue(popUpNotifConfig.sceneName, out listPopUpNotifConfig))
                    {
                        listPopUpNotifConfig.Add(sceneNotifConfig);
                    }
                    else
                    {
                        listPopUpNotifConfig = new List<SceneNotificationConfig>();
                        listPopUpNotifConfig.Add(sceneNotifConfig);

                        _activesScenesNotifConfigBySceneDict.Add(popUpNotifConfig.sceneName, listPopUpNotifConfig);
                    }
                }
                else
                {
                    Debug.LogWarning("[NotificationManager] Wrong configuration. scene name or notification id null filling game config database");
                }
            }
        }
    }

    #endregion

    #region Manage Notifications

    private void ManageNotifications()
    {
        string sceneName = Application.loadedLevelName;
        // Null when the current scene has no entries.
        List<SceneNotificationConfig> popupNotifConfigList = GetPopUpNotificationsSceneConfig(sceneName);
        // Activation runs first so this scene's controllers are enabled, and their Update polling
        // runs, before any show request reaches them.
        ManageNotificationActivation(popupNotifConfigList);

        if (popupNotifConfigList != null)
        {
            for (int i = 0; i < popupNotifConfigList.Count; i++)
            {
                ManageNotification(popupNotifConfigList[i]);
            }
        }
    }

    private void ManageNotificationActivation(List<SceneNotificationConfig> popupNotifConfigList)
    {
        if (_notifications == null)
        {
            return;
        }

        // Ids listed for the scene; a controller stays active only if its id is here, so with no
        // list every indexed controller is deactivated.
        List<string> active = new List<string>();
        if (popupNotifConfigList != null)
        {
            for (int i = 0; i < popupNotifConfigList.Count; i++)
            {
                if (!string.IsNullOrEmpty(popupNotifConfigList[i].notificationId)) {
                    active.Add(popupNotifConfigList[i].notificationId);
                }
            }
        }

        string notificationId;
        NotificationController notification;
        for (int i = 0; i < _notifications.Length; i++)
        {
            notificationId = _notifications[i].notificationId;
            // Looking up through the table skips controllers rejected when it was built.
            notification = GetNotificationController(notificationId);
            if (string.IsNullOrEmpty(notificationId) || notification == null)
            {
                continue;
            }

            if (active.Contains(notificationId))
            {
                notification.gameObject.SetActive(true);
            }
            else
            {
                notification.gameObject.SetActive(false);
            }
        }
    }

    private void ManageNotification(SceneNotificationConfig sceneNotificationConfig)
    {

		string notificationId = sceneNotificationConfig.notificationId;

		// One key per notification and scene: id promo in scene Menu gives promo_Menu.
		string key = notificationId + "_" + sceneNotificationConfig.sceneName;
		bool showOncePerSceneAndSession = sceneNotificationConfig.showOncePerSceneAndSession;
		bool canCallback = false;
		if(showOncePerSceneAndSession){
			// The flag is saved when the coroutine starts, not when the pop-up appears, so a show
			// that later fails still counts.
			if(!PersistenceManager.GetExecBool (key))
			{
				canCallback = true;
				PersistenceManager.SaveExecBool (key, true);
			}
			else
			{
				canCallback = false;
			}
		}else{
			canCallback = true;
		}

		if(canCallback){
			StartCoroutine(_ManageShowNotification(sceneNotificationConfig));
		}
	}

    private IEnumerator _ManageShowNotification(SceneNotificationConfig sceneNotificationConfig)
    {
        NotificationController notifController = GetNotificationController(sceneNotificationConfig.notificationId);
        if (notifController != null)
        {
            // Example: time 5 with 2 seconds since load waits 3 seconds; once the delay has passed
            // it clamps to 0 and proceeds at once.
            float timeSinceLevelLoaded = Time.realtimeSinceStartup - _timeMarkLevelLoaded;
            float time = sceneNotificationConfig.time - timeSinceLevelLoaded;
            if (time < 0)
            {
                time = 0;
            }

            yield return new WaitForSeconds(time);

            Transform placeholder = GetNotificationsPlaceholder();
            if (placeholder != null)
            {
                // Passes the whole config plus this entry's parameters; the controller ignores the
                // call while its earlier pop-up is still up.
                notifController.ManageNotification(placeholder, _gameConfig, sceneNotificationConfig.customParams);
            }
            else
            {
                Debug.LogWarning("[NotificationManager] Wrong configuration. Placeholder not configured");
            }
        }
        else
        {
            Debug.LogWarning("[NotificationManager] Wrong configuration. Notification controller is null");
        }
    }

    private List<SceneNotificationConfig> GetPopUpNotificationsSceneConfig(string sceneName)
    {
        List<SceneNotificationConfig> sceneConfigs;
        _activesScenesNotifConfigBySceneDict.TryGetValue(sceneName, out sceneConfigs);

        return sceneConfigs;
    }

    private NotificationController GetNotificationController(string notificationId)
    {
        NotificationController notification = null;
        if (string.IsNullOrEmpty(notificationId))
        {
            return null;
        }

        _notifControllersByNotifIdDict.TryGetValue(notificationId, out notification);
        return notification;
    }

    private Transform GetNotificationsPlaceholder()
    {
        Transform placeholder = null;

        // BaseLayer is searched only when some Scene object exists; otherwise, or when it is
        // missing, pop-ups go under this manager's transform.
        Scene scene = GameObject.FindObjectOfType<Scene>();
        if (scene != null)
        {
            GameObject gameObjPlaceholder = GameObject.Find("BaseLayer");
            if (gameObjPlaceholder != null)
            {
                placeholder = gameObjPlaceholder.transform;
            }
        }

        if (placeholder == null)
        {
            placeholder = transform;
        }

        return placeholder;
    }

    #endregion

}
