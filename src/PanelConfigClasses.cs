/*
 * Serializable tool configuration: a tool group that also carries a drag-and-tap mode, and a scene
 * list of such groups looked up by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ToolConfigStaticGroupAndMode : ToolConfigStaticGroup{
	public ActionObjectDragAndTap.ActionObjectBehaviour mode;
}


[System.Serializable]
public class SceneToolStaticGroupAndModeConfig{
	public List<ToolConfigStaticGroupAndMode> toolConfigGroupList;

	public ToolConfigStaticGroupAndMode GetToolGroup(string toolGroupId){
		// The first group with an equal id wins; no match gives null.
		for(int i=0; i<toolConfigGroupList.Count; i++){
			if(toolConfigGroupList[i].id == toolGroupId){
				return toolConfigGroupList[i];
			}
		}
		return null;
	}
}
