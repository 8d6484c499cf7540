using System.Collections.Generic;
using UnityEngine;

public static class GameObjectUtils
{
	/// <summary>
	/// The direct children of root named name, in sibling order; empty when none match.
	/// </summary>
	public static List<GameObject> FindGameObjectsNameInChild(Transform root, string name)
	{
		List<GameObject> result = new List<GameObject>();
		if (root == null)
		{
			return result;
		}
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
			{
				result.Add(child.gameObject);
			}
		}
		return result;
	}
}
