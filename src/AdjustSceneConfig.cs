/// <summary>
/// One Inspector row that pairs a scene id with the SceneEvent category reported for it.
/// </summary>
[System.Serializable]
public class AdjustSceneConfig {

	public string 		sceneId		= null;
	public SceneEvent	sceneEvent	= SceneEvent.NONE;
	
}
