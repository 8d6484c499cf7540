/*
 * Clears a fixed set of puppet zones when the mouse is released over this object's BoxCollider2D.
 * Each listed zone is hidden through PuppetSetup.DeactivatePuppetZone, then the current MKBScene,
 * if any, plays its clear sound. Start marks the component not ready when no PuppetSetup is
 * assigned, and DeactivateZones does nothing unless _ready is true.
 */
using System.Collections.Generic;
using UAA;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using com.RALVETO.Debug;

[RequireComponent(typeof(BoxCollider2D))]
public class PuppetZoneClear : CustomMono {

	#region VARIABLES
	[RedNull]
	public PuppetSetup puppetSetup;
	public List<PuppetZone> puppetZones;
	#endregion
	
	#region MONOBEHAVIOUR
	private void Start() {
		if(puppetSetup == null) {
			Debug.LogWarning("[PuppetZoneClear] puppetSetup == NULL");
			this._ready = false;
		}
	}
	
	private void OnMouseUp() {
		DeactivateZones();
	}
	#endregion
	
	#region ACTIONS
	protected virtual void DeactivateZones() {
		if(_ready) {
			for(int i = 0; i < puppetZones.Count; i++) {
				puppetSetup.DeactivatePuppetZone(puppetZones[i]);
			}
			PlaySceneAudio();
		}
	}
	
	private void PlaySceneAudio() {
		MKBScene scene = null;
		// Without a GameManager singleton the scene stays null and no audio plays.
		if(SingletonGameObject<GameManager>.exists) {
			scene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
		}
		if(scene != null) {
			scene.PlayAudio("OnPuppetZoneClear");
		}
	}
	#endregion
}
