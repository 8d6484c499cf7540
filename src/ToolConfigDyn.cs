/*
 * Asset for one tool: a purchase flag and id, colour settings, and texture and pattern paths that
 * default to empty.
 */
using System;
using UnityEngine;

[Serializable]
public class ToolConfigDyn : ScriptableObject {
	
	public string 			id;
	public bool				isPurchase;
	public string			purchaseId;
	[SerializeField]
	public ColorizeColor	colorConfig;
	public string			texturePath	= string.Empty;
	public string			patternPath	= string.Empty;
}
