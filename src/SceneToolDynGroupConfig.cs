/*
 * Serializable groups of ToolConfigDyn entries, each keyed by id. A MonoBehaviour holds the groups
 * and returns the first one whose id matches exactly, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ToolConfigDynGroup
{
	public string id;
	public List<ToolConfigDyn> toolConfigList;

	public void GetTextureList(List<string> textureList)
	{
		// Clears the caller's list first, so a reused buffer ends up holding only this group's
		// paths, in list order.
		textureList.Clear();
		for (int i = 0; i < toolConfigList.Count; i++)
		{
			textureList.Add(toolConfigList[i].texturePath);
		}
	}

	public void GetPatternList(List<string> patternList)
	{
		patternList.Clear();
		for (int i = 0; i < toolConfigList.Count; i++)
		{
			patternList.Add(toolConfigList[i].patternPath);
		}
	}

	/// <summary>
	/// Returns 0 when the list is null; the path getters need a non-null list.
	/// </summary>
	public int Count()
	{
		if (toolConfigList != null)
		{
			return toolConfigList.Count;
		}
		else
		{
			return 0;
		}
	}
}

public class SceneToolDynGroupConfig : MonoBehaviour {

	public List<ToolConfigDynGroup> toolConfigGroupList = new List<ToolConfigDynGroup>();

	public ToolConfigDynGroup GetToolGroup(string toolGroupId)
	{
		for (int i = 0; i < toolConfigGroupList.Count; i++)
		{
			if (toolConfigGroupList[i].id == toolGroupId)
			{
				return toolConfigGroupList[i];
			}
		}
		return null;
	}
}
