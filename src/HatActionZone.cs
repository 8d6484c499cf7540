/*
 * Shows a dropped hat by copying the dropped object's sprite and color onto the Hat image, then
 * reports this zone's parent transform to the scene as progress.
 */
using UnityEngine;

using com.CYNORIX.GameManagerFramework.Base;

public class HatActionZone : ActionZone {
    protected EscaparateScene _scene;

    public GameObject Hat;

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);
        Hat.GetComponent<UnityEngine.UI.Image>().sprite = actionObject.GetComponent<UnityEngine.UI.Image>().sprite;
        Hat.GetComponent<UnityEngine.UI.Image>().color = actionObject.GetComponent<UnityEngine.UI.Image>().color;
        if (_scene == null)
        {
            // Cached on the first drop and cleared in OnDestroy.
            _scene = SingletonGameObject<GameManager>.Instance.currentScene as EscaparateScene;
        }

        // Notify action done!
        _scene.OnActionZoneDoAction(transform.parent);
    }

    private void OnDestroy()
    {
        _scene = null;
    }
}
