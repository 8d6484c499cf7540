/*
 * Drop zone that dresses the shirt. When an action object is dropped here, its Image sprite
 * becomes the TShirt Image's override sprite and its color is copied. The current EscaparateScene,
 * looked up once and cached, is then notified with this zone's parent transform.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class TShirtActionZone : ActionZone {

	protected EscaparateScene _scene;

	public GameObject TShirt;

	protected override void DoAction(ActionObject actionObject)
	{
		base.DoAction(actionObject);

		TShirt.GetComponent<UnityEngine.UI.Image>().overrideSprite = actionObject.GetComponent<UnityEngine.UI.Image>().sprite;
		TShirt.GetComponent<UnityEngine.UI.Image>().color = actionObject.GetComponent<UnityEngine.UI.Image>().color;

		if(_scene == null) {
			_scene = SingletonGameObject<GameManager>.Instance.currentScene as EscaparateScene;
		}
		_scene.OnActionZoneDoAction(this.transform.parent);

	}

	void OnDestroy() {
		_scene = null;
	}
}
