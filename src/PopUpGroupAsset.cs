/*
 * Stores a named, optionally exclusive group of pop-up layer prefabs, each with its underlying
 * blocking setting.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PopUpGroupData
{
	public PopUpLayer popupPrefab;
	public PopUpBlock below;
}

public class PopUpGroupAsset : ScriptableObject
{
	public string id;
	public bool exclusive = false;
	public List<PopUpGroupData> prefab = new List<PopUpGroupData>();
}
