using UnityEngine;

/// <summary>
/// Runs MyUpdate on every frame's Update; subclasses override MyUpdate instead of Update.
/// </summary>
public class UpdateElapsed : MonoBehaviour
{
	void Update()
	{
		MyUpdate();
	}

	protected virtual void MyUpdate() {}
}
