/*
 * Keeps an Animator looping random idle states and, while Space is held, plays a random target
 * state before returning to a new random idle. Start plays the first idle. PlayRandomTarget starts
 * _PlayRandomTarget only when none is running; it plays the target, waits until it reaches
 * crossfadeStart, then picks another idle and clears the flag. Both plays go through
 * PlayAnimation, which cross-fades or jumps depending on useCrossfade.
 */
using UnityEngine;
using System.Collections;
using com.RALVETO.Debug;
using UAA;

[RequireComponent(typeof(Animator))]
public class PlayRandomAnimIdleTarget : MonoBehaviour {

	#region VARIABLES
	[RedNull]
	public Animator animator;
	public string[] idleStateNameArray;
	public string[] targetStateNameArray;
	#endregion

	#region PRIVATE
	private bool _isPlaying;
	#endregion

	#region CONFIG
	public bool useCrossfade = true;
	[Range(0,1)]
	[Tooltip("Time when crossfadeStart respect current Animation")]
	public float crossfadeStart = 1f;					//TIME OF TARGET ANIMATION, AFTER THAT STARTS ANIMATION CROSSFADE
	[Range(0,5)]
	public float crossfadeTime = 1f;					//OVERLAP BETWIN CURRENT ANIMATION AND IDLE ANIMATION
	#endregion

	#region INIT
	private void Start() {
		if(animator == null) {
			animator = GetComponent<Animator>();
			if(animator == null) {
				Debug.LogWarning("[PlayRandomAnimIdleTarget] Animator == NULL");
				this.enabled = false;
			}
		}
		PlayRandomIdle();
	}

	private void Update() {
		// GetKey is true every frame the key is held, but the _isPlaying guard lets only one
		// target run at a time, so holding Space chains targets back to back.
		if(Input.GetKey(KeyCode.Space)) {
			PlayRandomTarget();
		}
	}
	#endregion

	#region ACTIONS
	protected void PlayRandomIdle() {
		string stateName = idleStateNameArray[Random.Range(0, idleStateNameArray.Length)];
		PlayAnimation(stateName, 0, useCrossfade, crossfadeTime);
	}

	private void PlayAnimation(string anim, int layer, bool useCrossfade, float crossfadeTime) {
		if(useCrossfade) {
			// Animator.CrossFade reads crossfadeTime as a normalized duration rather than seconds;
			// the offset of 0 starts the new state at its beginning.
			animator.CrossFade(anim, crossfadeTime, layer, 0f);
		} else {
			animator.Play(anim, layer);
		}
	}

	public void PlayRandomTarget() {
		// An empty target array is rejected here, before any index is drawn.
		if(targetStateNameArray.Length == 0) {
			Debug.LogWarning(string.Format("[PlayRandomAnimIdleTarget] Target Animations Empty"));
			return;
		}
		if(!_isPlaying) {
			StartCoroutine("_PlayRandomTarget");
		}
	}

	private IEnumerator _PlayRandomTarget() {
		_isPlaying = true;
		string targetStateName = targetStateNameArray[Random.Range(0, targetStateNameArray.Length)];
		PlayAnimation(targetStateName, 0, useCrossfade, crossfadeTime);
		// crossfadeStart is the point in the target state at which this wait ends, so the idle
		// cross-fade can begin before the target finishes.
		yield return StartCoroutine(animator.WhilePlaying(targetStateName, 0, crossfadeStart));
		PlayRandomIdle();
		_isPlaying = false;
	}
	#endregion
}
