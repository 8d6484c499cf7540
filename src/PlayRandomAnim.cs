/*
 * Plays one randomly chosen Animator state on layer 0 on start and on each re-enable when
 * autoStart is set. It also plays one on demand through DoPlayRandomAnim, which
 * PuppetSetup.SetupGirl calls.
 */
using UnityEngine;
using UAA;

[RequireComponent(typeof(Animator))]
public class PlayRandomAnim : MonoBehaviour {
	
	#region VARIABLES
	[RedNull]
	public Animator animator;
	public string[] stateNameArray;
	public bool autoStart = true;
	#endregion

	#region INIT
	private void Start() {
		Initialize();
	}

	/// <summary>
	/// On first activation OnEnable runs before Start and both call Initialize, so a state is
	/// picked twice and the second pick is the one that plays.
	/// </summary>
	private void OnEnable() {
		Initialize();
	}

	private void Initialize() {
		if(animator == null) {
			animator = GetComponent<Animator>();
		}
		if(autoStart) {
			DoPlayRandomAnim();
		}
	}
	#endregion

	#region ACTIONS
	public void DoPlayRandomAnim() {
		// Random.Range with int bounds excludes the upper one, so 3 names give indices 0 to 2.
		string stateName = stateNameArray[Random.Range(0, stateNameArray.Length)];
		animator.Play(stateName, 0);
	}
	#endregion
}
