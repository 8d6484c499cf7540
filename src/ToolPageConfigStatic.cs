/*
 * Asset for one page of tools: a purchase flag and id, the tool shown as the page icon, the tools
 * on the page, and an untyped shared data object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ToolPageConfigStatic : ScriptableObject  {
	
	public string 						id;
	public bool							isPurchase;
	public string 						purchaseId;
	public ToolConfigStatic				iconTool;
	public List<ToolConfigStatic>		toolConfigList;
	public UnityEngine.Object			commonToolData;
}
