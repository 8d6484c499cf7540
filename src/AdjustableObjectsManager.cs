using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the scene's accessory objects (accessories and their customisation UI) on and off.
/// </summary>
public class AdjustableObjectsManager : MonoBehaviour {

	public List<GameObject> accessories = new List<GameObject>();

	public void ActivateAccessories() {
		SetAccessoriesActive(true);
	}

	public void DeactivateAccessories() {
		SetAccessoriesActive(false);
	}

	private void SetAccessoriesActive(bool active) {
		for (int i = 0; i < accessories.Count; i++) {
			if (accessories[i] != null) {
				accessories[i].SetActive(active);
			}
		}
	}
}
