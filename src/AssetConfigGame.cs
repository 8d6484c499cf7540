/*
 * Serializable data classes that hold the game configuration read from JSON: per-platform bundle
 * version strings and a list of pop-up notifications, each with per-scene delay times and
 * free-form id/value parameters.
 */
using System;

[Serializable]
public class GameConfig
{
	public string lastIOSBundleVersion;
	public string lastAndroidBundleVersion;
    public PopUpNotificationConfig[] notificationsList;
}

[Serializable]
public class PopUpNotificationConfig
{
    public string notificationId;
    public bool activeIOS;
    public bool activeAndroid;
	public bool showOncePerSceneAndSession;
    public PopUpNotificationSceneConfig[] scenesConfig;
    public PopUpNotificationParameters customParams;
}

[Serializable]
public class PopUpNotificationSceneConfig
{
    public string sceneName;
    public int time;
}

[Serializable]
public class PopUpNotificationParameters
{
    public PopUpNotificationParameterItem[] parameters;

    /// <summary>
    /// Linear search that returns the value of the first item whose parameterId matches, or null
    /// when none does; a null parameters array throws.
    /// </summary>
    public String GetValue(String parameterId)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].parameterId == parameterId)
            {
                return parameters[i].parameterValue;
            }
        }

        return null;
    }
}

[Serializable]
public class PopUpNotificationParameterItem
{
    public string parameterId;
    public string parameterValue;
}
