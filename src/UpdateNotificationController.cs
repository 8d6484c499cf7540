using System;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;

public class UpdateNotificationController : NotificationController {

    #region Constants

    private const string IMAGE_URL = "image_url";
    private const string IMAGE_VERSION = "version";

    #endregion

    #region Private Variables

    private bool _imageLoaded;
    private Texture2D _loadedTexture;

    private UpdatePopUpConfig _popUpConfig;

    #endregion

    #region Notification Controller Implementations

    protected override bool CheckShowNotification(GameConfig genericConfig, PopUpNotificationParameters customParams)
    {
        string bundleVersion = genericConfig.lastIOSBundleVersion;
        string runningVersion = "2.0.7";

#if UNITY_ANDROID && !UNITY_EDITOR
        bundleVersion = genericConfig.lastAndroidBundleVersion;
        runningVersion = "17";
#endif

        if (string.IsNullOrEmpty(bundleVersion) || string.IsNullOrEmpty(runningVersion))
        {
            Debug.LogWarning("[UpdateNotificationController] Wrong configuration. Bundle version is null");
            return false;
        }

        if (!bundleVersion.Equals(runningVersion))
        {
            return true;
        }

        return false;
    }

    protected override void LoadNotification(GameConfig genericConfig, PopUpNotificationParameters customParams) {
        String imageUrl = customParams.GetValue(IMAGE_URL);
        String imageVersion = customParams.GetValue(IMAGE_VERSION);

        if (string.IsNullOrEmpty(imageUrl) || string.IsNullOrEmpty(imageVersion))
        {
            Debug.LogWarning("[UpdateNotificationController] Wrong configuration. Image url or image version is null");
            return;
        }

        SingletonGameObject<Texture2DLoaderManager>.Instance.GetTexture(imageUrl, imageVersion, ImageLoadedCallback);
    }

    private void ImageLoadedCallback(bool error, Texture2D texture)
    {
        if (!error && texture != null)
        {
            _popUpConfig = new UpdatePopUpConfig(texture);
            _imageLoaded = true;
            _loadedTexture = texture;
        }
        else
        {
            Debug.LogWarning("[UpdateNotificationController] Wrong configuration. Error when load image");
        }
    }

    protected override bool IsReadyToShow()
    {
        return _imageLoaded;
    }

    protected override PopUpConfig GetPopUpConfig()
    {
        return _popUpConfig;
    }

    protected override void NotificationFinished()
    {
        _imageLoaded = false;
        _popUpConfig = null;

        Destroy(_loadedTexture);
    }

    #endregion
}
