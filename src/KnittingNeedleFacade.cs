/*
 * Gives other scripts access to the thread object assigned in the inspector.
 */
using UnityEngine;

public class KnittingNeedleFacade : MonoBehaviour{

	public GameObject thread;
	
	public GameObject GetThread()
	{
		return thread;
	}
}
