using UnityEngine;

/// <summary>
/// Moves the object to destinationPosition and, if set, scales it to destinationScale's scale over
/// duration seconds from Play. move is true while it moves; setting it false stops it where it is.
/// </summary>
public class MoveTo : MonoBehaviour {

	public Transform destinationPosition;
	public Transform destinationScale;
	public float duration = 1f;
	public bool move = false;

	private Vector3 startPosition;
	private Vector3 startScale;
	private float elapsed;

	public void Play() {
		startPosition = transform.position;
		startScale = transform.localScale;
		elapsed = 0f;
		move = true;
	}

	void Update() {
		if (!move) {
			return;
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		if (destinationPosition != null) {
			transform.position = Vector3.Lerp(startPosition, destinationPosition.position, t);
		}
		if (destinationScale != null) {
			transform.localScale = Vector3.Lerp(startScale, destinationScale.localScale, t);
		}
		if (t >= 1f) {
			move = false;
		}
	}
}
