/*
 * Serializable bundle of a prefab, a placeholder transform and a position offset.
 */
using System;
using UnityEngine;

[Serializable]
public struct InstantiateData {
	
	[RedNull]
	public GameObject prefab;
	public Transform placeholder;
	public Vector3 offset;
}
