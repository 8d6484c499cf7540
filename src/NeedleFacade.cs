/*
 * Gives access to the needle's thread object so the action zone can colourize it.
 */
using UnityEngine;

public class NeedleFacade : MonoBehaviour {

	public GameObject thread;

	public GameObject GetThread()
	{
		return thread;
	}
}
