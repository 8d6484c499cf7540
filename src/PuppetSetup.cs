/*
 * Applies girl and garment configs to a puppet made of per-zone SpriteRenderers, hair objects and
 * skin renderers. Initialize builds the zone-to-renderer map once and caches optional animation
 * helpers; every public method calls it first, so they work even before Start. Applying a config
 * first checks that each zone it names has a renderer. It then hides the config's deactivate zones
 * and shows its override zones with the new sprite and material, and if any zone is missing those
 * zone changes are skipped. SetupWardrobe clears all zones and stacks garments in order, and
 * CopyPuppetZones mirrors another puppet's zones.
 */
using System.Collections.Generic;
using UAA;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using com.RALVETO.Debug;

public class PuppetSetup : MonoBehaviour {

	#region REFERENCES
	public List<HairVariantConfig> hairZoneList;
	public List<SpriteRenderer> skinRendererList;
	public List<PuppetZoneConfig> puppetZoneList;
	#endregion

	#region DATA
	/// <summary>
	/// Filled from puppetZoneList in Initialize; direct lookups into it rely on
	/// IsPuppetZoneConfigured having confirmed the key and a non-null renderer.
	/// </summary>
	private Dictionary<PuppetZone, SpriteRenderer> _puppetZones = new Dictionary<PuppetZone, SpriteRenderer>();
	#endregion

	#region SYSTEM VARIABLES
	private Material _currentSkinMat;
	private PlayRandomAnim _playRandomAnim;
	private PlayRandomAnimTriggerIdleTarget _playRandomAnimTriggerIdleTarget;
	#endregion
	
	#region INTERNAL
	private bool _initialized;
	#endregion

	#region MONOBEHAVIOUR
	public void Start() {
		Initialize();
	}

	private void Initialize() {
		if(!_initialized) {
			//CACHE REF AND DATA
			for(int i = 0; i < puppetZoneList.Count; i++) {
				// Dictionary.Add throws ArgumentException on a repeated key, so each zone may
				// appear only once in puppetZoneList.
				_puppetZones.Add(puppetZoneList[i].zone, puppetZoneList[i].zoneRenderer);
			}
			_playRandomAnim = this.GetComponent<PlayRandomAnim>();
			// Either helper may be absent; callers check for null before using it.
			_playRandomAnimTriggerIdleTarget = this.GetComponent<PlayRandomAnimTriggerIdleTarget>();
			
			//INITIALIZED
			_initialized = true;
		}		
	}
	#endregion
	
	#region SETUP
	public void SetupSkinMaterial(Material _m) {
		Initialize();
		if(skinRendererList != null && skinRendererList.Count > 0) {
			// Stored only when at least one skin renderer exists; null slots are skipped with a
			// warning naming their index.
			_currentSkinMat = _m;
			for(int s = 0; s < skinRendererList.Count; s++) {
				if(skinRendererList[s] == null) {
					Debug.LogWarning(string.Format("[PuppetSetup] SkinRendererSlot {0} == NULL", s));
					continue;
				}
				skinRendererList[s].material = _m;
			}
		}
	}

	private bool IsPuppetZoneConfigured(PuppetZone _zone) {
		bool _isConfigured = true;
		// A zone counts as configured only when the map has it and its renderer is not null.
		if(!_puppetZones.ContainsKey(_zone) || _puppetZones[_zone] == null) { 
			Debug.LogWarning(string.Format("[PuppetSetup] {0} is not configured", _zone.ToString()));
			_isConfigured = false;
		}
		return _isConfigured;
	}

	public bool ArePuppetAllGirlZonesConfigured(GirlConfigStatic girlConfig) {
		Initialize();
		bool _allZonesConfigured = true;
		//Check Girl Zones
		for(int i = 0; i < girlConfig.zoneOverrideList.Count; i++) {
			// The && short-circuits, so after the first missing zone the rest are not checked and
			// only that zone is logged.
			_allZonesConfigured = _allZonesConfigured && IsPuppetZoneConfigured(girlConfig.zoneOverrideList[i].zone);
		}
		//Check Deactivate Zones
		for(int i = 0; i < girlConfig.zoneDeactivateList.Count; i++) {
			_allZonesConfigured = _allZonesConfigured && IsPuppetZoneConfigured(girlConfig.zoneDeactivateList[i]);
		}
		//Check Hair
		if(GetHairGameObject(girlConfig.hairVariant) == null) {
			Debug.LogWarning(string.Format("[PuppetSetup] HairVariant {0} is not configured", girlConfig.hairVariant.ToString()));
			_allZonesConfigured = false;
		}
		return _allZonesConfigured;
	}

	public bool ArePuppetAllZonesConfigured(GarmentConfigStatic garmentConfig) {
		Initialize();
		bool _allZonesConfigured = true;
		//Check Override Zone Slot for Girl
		for(int i = 0; i < garmentConfig.zoneOverrideList.Count; i++) {
			_allZonesConfigured = _allZonesConfigured && IsPuppetZoneConfigured(garmentConfig.zoneOverrideList[i].zone);
		}
		//Check Deactivate Zone Slot for Girl
		for(int i = 0; i < garmentConfig.zoneDeactivateList.Count; i++) {
			_allZonesConfigured = _allZonesConfigured && IsPuppetZoneConfigured(garmentConfig.zoneDeactivateList[i]);
		}
		return _allZonesConfigured;
	}
	
	public void DeactivateAllZones() {
		Initialize();
		for(int i = 0; i < puppetZoneList.Count; i++) {
			if(IsPuppetZoneConfigured(puppetZoneList[i].zone)) {
				// Material and sprite are cleared before the renderer's GameObject is disabled,
				// the same reset used wherever a zone is hidden.
				puppetZoneList[i].zoneRenderer.material = null;
				puppetZoneList[i].zoneRenderer.sprite = null;
				puppetZoneList[i].zoneRenderer.gameObject.SetActive(false);
			}
		}
	}
	
	public void SetupGarment(GarmentConfigStatic garmentConfig) {
		Initialize();
		if(ArePuppetAllZonesConfigured(garmentConfig)) {
			SpriteRenderer _sr = null;
			//Check Deactivate Zone Slot for Girl
			for(int i = 0; i < garmentConfig.zoneDeactivateList.Count; i++) {
				_sr = _puppetZones[garmentConfig.zoneDeactivateList[i]];
				_sr.material = null;
				_sr.sprite = null;
				_sr.gameObject.SetActive(false);
			}
			//Check Override Zone Slot for Girl
			for(int i = 0; i < garmentConfig.zoneOverrideList.Count; i++) {
				_sr = _puppetZones[garmentConfig.zoneOverrideList[i].zone];
				_sr.gameObject.SetActive(true);
				_sr.sprite = garmentConfig.zoneOverrideList[i].sprite;
				_sr.material = garmentConfig.zoneOverrideList[i].material;
			}
			// Each applied garment fires a random idle and target trigger when that helper is
			// present; during its cooldown the call does nothing.
			if(_playRandomAnimTriggerIdleTarget != null) {
				_playRandomAnimTriggerIdleTarget.SetRandomIdleTarget();
			}
			_sr = null;
		}
	}
	
	public void SetupWardrobe(WardrobeConfigStatic wardrobeConfig) {
		Initialize();
		// All zones are cleared first and garments are then applied in list order, so a later
		// garment overwrites zones an earlier one set. A garment with an unconfigured zone is
		// skipped while the others still apply, and hair and skin are left as they are.
		DeactivateAllZones();
		for(int i = 0; i < wardrobeConfig.garmentList.Count; i++) {
			SetupGarment(wardrobeConfig.garmentList[i]);
		}
	}
	
	public void DeactivatePuppetZone(PuppetZone puppetZone) {
		Initialize();
		if(IsPuppetZoneConfigured(puppetZone)) {
			SpriteRenderer _sr = _puppetZones[puppetZone];
			_sr.material = null;
			_sr.sprite = null;
			_sr.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the first entry matching the variant that has a GameObject, or null if none does.
	/// </summary>
	private GameObject GetHairGameObject(HairVariant _h) {
		Initialize();
		GameObject _hairGameObject = null;
		for(int i = 0; i < hairZoneList.Count; i++) {
			if(hairZoneList[i].hairVariant == _h && hairZoneList[i].gameObject != null) {
				_hairGameObject = hairZoneList[i].gameObject;
				break;
			}
		}
		return _hairGameObject;
	}

	private void DeactivateAllHairZones() {
		for(int i = 0; i < hairZoneList.Count; i++) {
			if(hairZoneList[i].gameObject != null) {
				hairZoneList[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetupGirl(GirlConfigStatic girlConfig) {
		Initialize();

		if(girlConfig.skinMaterial == null) {
			// A missing skin material only logs a warning; the zone and hair setup below still
			// runs.
			Debug.LogWarning(string.Format("[PuppetSetup] girlConfig {0} has skinMaterial == NULL", girlConfig.id));
		} else {
			SetupSkinMaterial(girlConfig.skinMaterial);
		}

		// The skin material is applied before this check, so it changes even when the zone setup
		// is skipped.
		if(ArePuppetAllGirlZonesConfigured(girlConfig)) {
			
			SpriteRenderer _sr = null;
			
			//Check Deactivate Zone Slot for Girl
			for(int i = 0; i < girlConfig.zoneDeactivateList.Count; i++) {
				_sr = _puppetZones[girlConfig.zoneDeactivateList[i]];
				_sr.material = null;
				_sr.sprite = null;
				_sr.gameObject.SetActive(false);
			}
			//Check Override Zone Slot for Girl
			for(int i = 0; i < girlConfig.zoneOverrideList.Count; i++) {
				_sr = _puppetZones[girlConfig.zoneOverrideList[i].zone];
				_sr.gameObject.SetActive(true);
				_sr.sprite = girlConfig.zoneOverrideList[i].sprite;
				_sr.material = girlConfig.zoneOverrideList[i].material;
			}
			//Hair
			DeactivateAllHairZones();
			GameObject _hair = GetHairGameObject(girlConfig.hairVariant);
			_hair.SetActive(true);
			//Random Animation
			if(_playRandomAnim != null) {
				_playRandomAnim.DoPlayRandomAnim();
			}
		}

	}

	public void CopyPuppetZones(PuppetSetup _p) {
		Initialize();
		// The other puppet is initialized too, because its zone map is read directly below.
		_p.Initialize();
		//CHECK ALL ZONES CONFIGURED
		for(int i = 0; i < puppetZoneList.Count; i++) {
			// Zones missing here or on the source puppet are skipped with a warning on the object
			// that lacks them; the rest copy sprite, material and active state.
			if(puppetZoneList[i].zoneRenderer == null) {
				Debug.LogWarning(string.Format("[PuppetSetup] {0} is not configured", puppetZoneList[i].zone.ToString()), this.gameObject);
				continue;
			}
			if(!_p.IsPuppetZoneConfigured(puppetZoneList[i].zone)) {
				Debug.LogWarning(string.Format("[PuppetSetup] {0} is not configured", puppetZoneList[i].zone.ToString()), _p.gameObject);
				continue;
			}
			
			PuppetZone _zone = puppetZoneList[i].zone;
			
			SpriteRenderer _sr = puppetZoneList[i].zoneRenderer;
			_sr.sprite = _p._puppetZones[_zone].sprite;
			_sr.material = _p._puppetZones[_zone].material;
			_sr.gameObject.SetActive(_p._puppetZones[_zone].gameObject.activeSelf);
		}
	}
	#endregion
}
