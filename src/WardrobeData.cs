/*
 * ScriptableObject holding five file-name strings, one per body slot from left to legs.
 */
using UnityEngine;

public class WardrobeData : ScriptableObject {

	public string leftFileName;
	public string rightFileName;
	public string chestFileName;
	public string bellyFileName;
	public string legsFileName;
}
