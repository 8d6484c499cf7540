using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One possible task item: the group of tools the child must use together.
/// </summary>
public class TaskConfig : ScriptableObject
{
	public string id;
	public List<ToolConfigStatic> items = new List<ToolConfigStatic>();
}
