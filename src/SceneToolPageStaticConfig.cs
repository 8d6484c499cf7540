/*
 * Looks up a ToolPageConfigStatic by id, returning the first exact match or null when none
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SceneToolPageStaticConfig
{
	public List<ToolPageConfigStatic> toolPageConfigList;

	public ToolPageConfigStatic GetToolPageGroup(string toolPageId)
	{
		for (int i = 0; i < toolPageConfigList.Count; i++)
		{
			if (toolPageConfigList[i].id == toolPageId)
			{
				return toolPageConfigList[i];
			}
		}
		return null;
	}
}
