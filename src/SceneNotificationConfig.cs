/// <summary>
/// One notification's schedule for one scene, flattened from the game config: which notification,
/// its delay in seconds after scene load, the once-per-scene flag and custom parameters.
/// </summary>
public class SceneNotificationConfig
{
    public string notificationId;
    public string sceneName;
    public float time;
	public bool showOncePerSceneAndSession;
    public PopUpNotificationParameters customParams;
	public SceneNotificationConfig(string notificationId, string sceneName, float time, bool showOncePerSceneAndSession, PopUpNotificationParameters customParams){
		this.notificationId = notificationId;
		this.sceneName = sceneName;
		this.time = time;
		this.showOncePerSceneAndSession = showOncePerSceneAndSession;
		this.customParams = customParams;
	}
}
