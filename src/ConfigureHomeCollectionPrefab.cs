/*
 * Fills a template's pre-placed buttons with data. The coroutine waits frame by frame until
 * HomeCollectionManager has a non-empty final button list. Then, for each entry, it copies url and
 * scheme onto the button at the same index and starts its image load from the path for that
 * button's type plus the image name. It also loads a promotion badge for entries that name one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class ConfigureHomeCollectionPrefab : MonoBehaviour {

	public HomeCollectionPrefabTemplate template;
	
	public List<HCConfigButton> buttonsData = new List<HCConfigButton>();
	public List<HomeCollectionButton> buttons = new List<HomeCollectionButton>();

	void Start () {
		StartCoroutine("ConfigureButtons");
	
	}
	
	private IEnumerator ConfigureButtons() {
		
		// Polls once per frame; while the list stays empty the coroutine keeps waiting.
		while(SingletonGameObject<HomeCollectionManager>.Instance.GetFinalButtons().Count == 0) {
			yield return null;
		}
		
		buttonsData = SingletonGameObject<HomeCollectionManager>.Instance.GetFinalButtons();
		 
		// buttons must hold at least as many entries as buttonsData, or buttons[i] throws
		// ArgumentOutOfRangeException.
		for(int i = 0; i < buttonsData.Count; i++) {
			
			// URL
			buttons[i].url = buttonsData[i].url;
			buttons[i].scheme = buttonsData[i].scheme;
			
			// Load button image
			buttons[i].gameObject.GetComponent<HomeCollectionButton>().LoadButtonImage(SingletonGameObject<HomeCollectionManager>.Instance.GetImagePathForButtonType(buttons[i].type) + 
					buttonsData[i].image
			);
			
			if(buttonsData[i].promotionImage != string.Empty) {
			
				buttons[i].gameObject.GetComponent<HomeCollectionButton>().LoadPromotionImage(SingletonGameObject<HomeCollectionManager>.Instance.GetImagePathForPromotion()
					+ buttonsData[i].promotionImage
				);
			
			}
		}
		
	}
}
