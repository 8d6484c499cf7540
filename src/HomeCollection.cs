/*
 * Scene that waits until HomeCollectionManager has at least one final button. It then instantiates
 * the chosen template under prefabParentTransform and resets the template's anchored position and
 * scale.
 */
using UnityEngine;
using System.Collections;
using com.CYNORIX.GameManagerFramework.Base;

public class HomeCollection : Scene {
	
	public GameObject templatePrefab;
	
	public Transform prefabParentTransform;
	
	void Start () {
		StartCoroutine("ConfigurePrefab");
	}
	private IEnumerator ConfigurePrefab() {
		
		
		// Same wait as ConfigureHomeCollectionPrefab, so the template appears only once the
		// buttons it reads are ready.
		while(SingletonGameObject<HomeCollectionManager>.Instance.GetFinalButtons().Count == 0) {
			yield return null;
		}
		
		templatePrefab = Instantiate(SingletonGameObject<HomeCollectionManager>.Instance.GetFinalTemplate());
		
		templatePrefab.transform.SetParent(prefabParentTransform);
		// SetParent keeps the world position by default, so position and scale are reset to zero
		// and one afterwards.
		templatePrefab.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,0);
		templatePrefab.transform.localScale = new Vector3(1,1,1);
		
		
		
	}
}
