using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The touch gesture component of a scene and the behaviours that receive its gestures.
/// </summary>
public class TouchGestures : MonoBehaviour
{
	public List<MonoBehaviour> receivers = new List<MonoBehaviour>();
}
