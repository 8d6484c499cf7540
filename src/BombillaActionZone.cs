/*
 * Fixes a dropped bulb in place on this zone and switches its light on.
 */
using UnityEngine;

using com.CYNORIX.GameManagerFramework.Base;

public class BombillaActionZone : ActionZone {
    protected EscaparateScene scene;

    protected override void DoAction(ActionObject actionObject) {
        base.DoAction(actionObject);

        // Snaps the bulb to the zone's position and rotation before it is reparented under the
        // zone.
        actionObject.transform.position = transform.position;
        actionObject.transform.rotation = transform.rotation;

        // Turns off the bulb's collider and its BombillaActionObject component, so it stays where
        // it was placed.
        actionObject.GetComponent<BoxCollider2D>().enabled = false;
        actionObject.GetComponent<BombillaActionObject>().enabled = false;
        actionObject.transform.SetParent(transform);
        // Only the alpha is set to 0, keeping the RGB values, so the bulb image disappears while
        // the light object shows.
        actionObject.GetComponent<UnityEngine.UI.Image>().color = new Color(actionObject.GetComponent<UnityEngine.UI.Image>().color.r, actionObject.GetComponent<UnityEngine.UI.Image>().color.g, actionObject.GetComponent<UnityEngine.UI.Image>().color.b, 0);
        actionObject.GetComponent<BombillaActionObject>().light.SetActive(true);

        // The scene is looked up again on every drop and cast with as.
        scene = SingletonGameObject<GameManager>.Instance.currentScene as EscaparateScene;
        scene.PlayAudio("Display_Bump_Drop");
    }
}
