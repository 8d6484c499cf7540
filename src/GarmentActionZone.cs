/*
 * Handles a garment dropped on the puppet. The ActionZone base passes an ActionObject whose data
 * is a GarmentConfigStatic, and that config is forwarded to DressUpMainActionZone.SetupGarment.
 * Drop and voice audio and an optional particle burst follow, while Start resolves missing
 * references and caches the current scene.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using UAA;

/// <summary>
/// Dress Up Scene
/// </summary>
public class GarmentActionZone : ActionZone {

	#region VARIABLES
	//REFS
	[RedNull]
	public DressUpMainActionZone mainActionZone;
	[RedNull]
	public ParticlesController particles;
	private MKBScene _scene;
	#endregion

	#region ACTIONS
	protected override void Start() {
		//BASE
		base.Start ();
		//GET REFS
		if(mainActionZone == null) {
			// Falls back to a scene search; if no main zone is found, the whole GameObject is
			// disabled and no further setup runs.
			mainActionZone = GameObject.FindObjectOfType<DressUpMainActionZone>();
			if(mainActionZone == null) {
				Debug.LogWarning("[GarmentActionZone] Start no DressUpMainActionZone in Scene");
				this.gameObject.SetActive(false);
				return;
			} else {
				Debug.LogWarning("[GarmentActionZone] DressUpMainActionZone found using GameObject.FindObjectOfType");
			}
		}
		if(this.gameObject.activeSelf && particles == null) { 
			particles = this.GetComponent<ParticlesController>();
		}
		GetScene();
	}

	protected virtual void GetScene() {
		// The scene is cached on the first successful lookup and read again only while it is still
		// null.
		if(_scene == null) {
			_scene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
		}
	}

	protected override void DoAction(ActionObject actionObject) {
		base.DoAction(actionObject);
		// This is a direct cast: null data yields null and the early return below, while data of
		// another type throws InvalidCastException.
		GarmentConfigStatic garmentConfig = (GarmentConfigStatic)actionObject.data;
		if(garmentConfig == null) {
			Debug.LogWarning("[GarmentActionZone] GarmentConfig == NULL");
			return;
		}
		mainActionZone.SetupGarment(garmentConfig);
		//SOUNDS
		GetScene();
		if(_scene != null) {
			_scene.PlayAudio("Dress_Up_Item_Drop");
			_scene.PlayAudio("Voice_Dressup_Generic");
		}
		if(particles != null) {
			particles.Play();
		}
	}
	#endregion
}
