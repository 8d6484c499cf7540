using UnityEngine;

/// <summary>
/// Spawns prefab (e.g. a particle burst) at this object's position, under parent or else this
/// object.
/// </summary>
public class InstantiatePrefab : MonoBehaviour
{
	public GameObject prefab;
	public Transform parent;

	public void DoInstantiate()
	{
		if (prefab == null)
		{
			Debug.LogWarning("[InstantiatePrefab] prefab == NULL", gameObject);
			return;
		}
		GameObject go = Instantiate(prefab, transform.position, Quaternion.identity);
		go.transform.SetParent(parent != null ? parent : transform, true);
	}
}
