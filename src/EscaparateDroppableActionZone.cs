/*
 * A display spot that shows the material of whichever item was last dropped onto it. Each drop
 * spawns particles and brings back the previously dropped item. It applies the new item's material
 * to one or two images and reports the zone's parent to the scene as progress. It then resets and
 * hides the dropped item, stops scene help and plays a drop sound that depends on the item type.
 */
using UnityEngine;

using com.CYNORIX.GameManagerFramework.Base;

public class EscaparateDroppableActionZone : ActionZone {
    private EscaparateScene scene;
    public UnityEngine.UI.Image objectOverride;
    public UnityEngine.UI.Image objectOverride2;

    /// <summary>
    /// Holds the last dropped item so it can be reactivated when it is replaced, which means only
    /// one item is hidden at a time.
    /// </summary>
    private ActionObject showedClothing;

    public InstantiatePrefab scriptParticulas;


    #region Functionality

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);

        // The cast requires the dropped item's data to be a ToolConfigStaticEscaparate, as set by
        // AOPageSetupEscaparate.ReBuild.
        ToolConfigStaticEscaparate castToolConfig = (ToolConfigStaticEscaparate)actionObject.data;

        scriptParticulas.DoInstantiate();

        if (showedClothing != null)
            showedClothing.gameObject.SetActive(true);

        showedClothing = actionObject;
        
        objectOverride.material = castToolConfig.material;
        if (objectOverride2 != null)
            objectOverride2.material = castToolConfig.material;

        if (scene == null)
        {
            scene = (EscaparateScene)SingletonGameObject<GameManager>.Instance.currentScene;
        }

        // Notify action done!
        scene.OnActionZoneDoAction(transform.parent);

        // Reset Action Object
        actionObject.ResetActionObject();
        // Reset happens before the item is hidden; the object stays referenced in showedClothing.
        actionObject.gameObject.SetActive(false);
        if (scene.GetSceneHelpManager() != null)
            scene.GetSceneHelpManager().Stop();

        if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.BULB)
        {
            scene.PlayAudio("Display_Bulb_Drop");
        }
        else
        {
            scene.PlayAudio("Display_Item_Drop");
        }

        DeactivateHelp();

    }
       

    #endregion

    #region EventFunctions

    /// <summary>
    /// Overridden with an empty body, so releasing an object here triggers no extra handling from
    /// this class.
    /// </summary>
    public override void ManageReleasedActionObject(ActionObject actionObject)
    {
    }
    #endregion

    #region MonoBehaviour

    private void OnDestroy()
    {
        scene = null;
    }

    #endregion
}
