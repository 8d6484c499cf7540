/*
 * Serializable groups of ToolConfigStatic entries, each keyed by id. A group clears a
 * caller-supplied list and fills it with its sprites in list order. The container returns the
 * first group whose id matches exactly, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ToolConfigStaticGroup
{
	public string id;
	public List<ToolConfigStatic> toolConfigList;

	public void GetSpriteList(List<Sprite> spriteList)
	{
		spriteList.Clear();
		for (int i = 0; i < toolConfigList.Count; i++)
		{
			spriteList.Add(toolConfigList[i].sprite);
		}
	}

	public int Count
	{
		get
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
}

[System.Serializable]
public class SceneToolStaticGroupConfig
{
	public List<ToolConfigStaticGroup> toolConfigGroupList;

	public ToolConfigStaticGroup GetToolGroup(string toolGroupId)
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
