/*
 * Abstract component on the pop-up prefab: the controller that spawned it calls Configure with
 * itself and the content config, and Close hands closing back to that controller. Subclasses fill
 * the content in ConfigureContent.
 */
using UnityEngine;

public abstract class NotificationPopUpController : MonoBehaviour
{

    #region Private Variables

    private NotificationController _notificationController;

    #endregion

    #region Events

    public delegate void OnCloseDelagate();
    public event OnCloseDelagate OnClose;

    #endregion

    #region Abstract Methods

    protected abstract void ConfigureContent(PopUpConfig config);

    #endregion

    #region Public Methods

    public void Configure(NotificationController notificationController, PopUpConfig config)
    {
        _notificationController = notificationController;

        ConfigureContent(config);
    }

    /// <summary>
    /// Before Configure has run there is no controller, so Close only logs.
    /// </summary>
    public virtual void Close()
    {
        if (_notificationController != null)
        {
            _notificationController.CloseNotification();
        }
        else
        {
            Debug.LogWarning("[NotificationPopUpController] Nothing pop up to close");
        }
    }

    #endregion
}
