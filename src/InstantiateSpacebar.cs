/*
 * While the configured key is held, spawns one copy of the assigned object at the world origin on
 * every MyUpdate tick.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class InstantiateSpacebar : UpdateElapsed
{
	public GameObject gameObject;
	public KeyCode key;

	protected override void MyUpdate ()
	{
		base.MyUpdate();

		if (Input.GetKey (key) && gameObject != null) {
			GameObject.Instantiate(gameObject, Vector3.zero, Quaternion.identity);
		}
	}
}
