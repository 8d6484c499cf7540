/*
 * Each cash drop reveals the next placeholder in cashPlace and removes it from the list. It
 * reports the drop to the scene, resets and hides the dropped object, then plays the coin or bill
 * sound.
 */
using UnityEngine;
using System.Collections.Generic;

using com.CYNORIX.GameManagerFramework.Base;

public class CustomersDraggableCashZone : ActionZone
{
    CustomersScene scene;
    CustomersBaseState state;

    public List<GameObject> cashPlace = new List<GameObject>();

    Transform objectParent;

    public string idSoundCoins;
    public string idSoundBills;

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);

        // The list is consumed front first, so it needs at least one entry per drop; on an empty
        // list RemoveAt and the index throw ArgumentOutOfRangeException.
        cashPlace[0].SetActive(true);
        cashPlace.RemoveAt(0);

        if (scene == null)
            scene = (CustomersScene)SingletonGameObject<GameManager>.Instance.currentScene;

        // The parent is read before the object is reset and hidden.
        objectParent = actionObject.transform.parent;
        scene.OnActionZoneDoAction(objectParent);

        actionObject.ResetActionObject();
        
        actionObject.gameObject.SetActive(false);

        if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.SILVER_COIN || actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.GOLD_COIN )
        {
            scene.PlayAudio(idSoundCoins);
        }

        else
        {
            scene.PlayAudio(idSoundBills);
        }
    }

    /// <summary>
    /// This empty override makes releasing an object over this zone do nothing.
    /// </summary>
    public override void ManageReleasedActionObject(ActionObject actionObject)
    {

    }
}
