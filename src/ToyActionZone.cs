/*
 * Drop zone for the toy: the dropped object's Image sprite and color are written onto the Toy
 * Image, assigning sprite directly rather than overrideSprite. The current EscaparateScene, cached
 * after the first lookup, is then notified with this zone's parent transform.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class ToyActionZone : ActionZone {

	protected EscaparateScene _scene;

	public GameObject Toy;

	protected override void DoAction(ActionObject actionObject)
	{
		base.DoAction(actionObject);
		
		Toy.GetComponent<UnityEngine.UI.Image>().sprite = actionObject.GetComponent<UnityEngine.UI.Image>().sprite;
		Toy.GetComponent<UnityEngine.UI.Image>().color = actionObject.GetComponent<UnityEngine.UI.Image>().color;
		
		if(_scene == null) {
			_scene = SingletonGameObject<GameManager>.Instance.currentScene as EscaparateScene;
		}
		_scene.OnActionZoneDoAction(this.transform.parent);
	}

	void OnDestroy() {
		_scene = null;
	}
}
