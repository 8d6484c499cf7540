/*
 * Fires one random idle trigger and one random target trigger on an Animator, then ignores further
 * requests until timeAfterTargetAnim seconds of unscaled time have passed.
 * PuppetSetup.SetupGarment calls SetRandomIdleTarget, and Update counts the cooldown and clears
 * _isPlaying when it runs out.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayRandomAnimTriggerIdleTarget : MonoBehaviour {
	#region VARIABLES
	[RedNull]
	public Animator animator;
	public string[] idleTriggerNameArray;
	public string[] targetTriggerNameArray;
	#endregion
	
	#region PRIVATE
	private bool _isPlaying;
	private float _timer;
	#endregion
	
	#region CONFIG
	[Range(0,25)]
	[Tooltip("Minimum time of all Target animations")]
	public float timeAfterTargetAnim = 5;		//MINUMUM TIME WHICH USER WILL BE ABLE TO START INTERACTIONS, AFTER ALL TARGET ANIM'S HAS BEEN PLAYING
	#endregion
	
	#region INIT
	private void Start() {
		Initialize();
	}

	private void OnEnable() {
		Initialize();
	}

	private void Initialize() {
		if(animator == null) {
			animator = GetComponent<Animator>();
			if(animator == null) {
				Debug.LogWarning("[PlayRandomAnimIdleTarget] Animator == NULL");
				this.enabled = false;
			}
		}
	}

	private void Update() {
		if(_isPlaying) {
			// Unscaled time keeps the cooldown running while Time.timeScale is 0; with the default
			// 5, the flag clears on the first frame whose total exceeds 5 seconds.
			_timer += Time.unscaledDeltaTime;
			if(_timer > timeAfterTargetAnim) {
				_isPlaying = false;
			}
		}
	}

	private void ResetTimer() {
		_timer = 0;
	}
	
	#endregion
	
	#region ACTIONS
	public void SetRandomIdleTarget() {
		if(!_isPlaying) {
			SetRandomIdleTrigger();
			SetRandomTargetTrigger();
			// Raising the flag and zeroing the timer starts the cooldown; calls made during it do
			// nothing.
			_isPlaying = true;
			ResetTimer();
		}
	}
	
	private void SetRandomIdleTrigger() {
		// An empty array sets no trigger, so either array may be left empty.
		if(idleTriggerNameArray.Length > 0) {
			string name = idleTriggerNameArray[Random.Range(0, idleTriggerNameArray.Length)];
			animator.SetTrigger(name);
		}
	}
	
	private void SetRandomTargetTrigger() {
		if(targetTriggerNameArray.Length > 0) {
			string name = targetTriggerNameArray[Random.Range(0, targetTriggerNameArray.Length)];
			animator.SetTrigger(name);
		}
	}
	#endregion
}
