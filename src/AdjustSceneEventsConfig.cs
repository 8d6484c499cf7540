/*
 * Asset that maps scene ids to SceneEvent categories, built into a dictionary when the asset is
 * enabled. GetSceneEventType returns NONE for ids that are not listed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AdjustSceneEventsConfig :  ScriptableObject {
	public string 				id				= null;
	public List<AdjustSceneConfig> 		sceneConfig 	= null;
	
	private Dictionary<string, SceneEvent> 	sceneEventsDictionary 	= new Dictionary<string, SceneEvent>();
	
	// Use this for initialization
	void OnEnable () {
		ConfigureScenesEvents();
	}
	
	private void ConfigureScenesEvents() {
		if(sceneConfig != null && sceneConfig.Count > 0) {
			for(int i=0; i<sceneConfig.Count; i++) {
				// A repeated or null sceneId makes Add throw, which leaves later rows out of the
				// lookup.
				sceneEventsDictionary.Add(sceneConfig[i].sceneId, sceneConfig[i].sceneEvent);
			}
		}
	}
	
	public SceneEvent GetSceneEventType(string sceneId) {
		SceneEvent sceneEvent =  SceneEvent.NONE;
		// A null sceneId throws here; AdjustManager.SendScene filters it out before calling.
		if(sceneEventsDictionary.TryGetValue(sceneId, out sceneEvent)){
			return sceneEvent;
		}
		return SceneEvent.NONE;
	}
}
