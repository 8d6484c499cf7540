/*
 * Forwards KnitNext to the LinealKnitTexture on the same object and receives its block-changed
 * event, unsubscribing when destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(LinealKnitTexture))]
public class LinealKnitController : KnitControllerBase {

	protected LinealKnitTexture linealKnit;

	protected override void Awake() {
		base.Awake();
		linealKnit = this.knit as LinealKnitTexture;	
		linealKnit.OnCurrentBlockChanged += OnBlockChanged;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		linealKnit.OnCurrentBlockChanged -= OnBlockChanged;
	}


	public void KnitNext() {
		linealKnit.KnitNextBlock();
	}


	/// <summary>
	/// Empty hook that subclasses override to react to each knitting step.
	/// </summary>
	protected virtual void OnBlockChanged(Block newBlock){

	}
}
