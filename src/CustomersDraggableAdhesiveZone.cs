/*
 * Handles an adhesive dropped on this zone: it spawns particles, tints this GameObject's own Image
 * with the tool's material, and reports the drop to the scene with this transform. It also plays
 * the drop sound and stops any running help.
 */
using UnityEngine;
using UnityEngine.UI;

using com.CYNORIX.GameManagerFramework.Base;

public class CustomersDraggableAdhesiveZone : ActionZone
{
    CustomersScene scene;
    CustomersBaseState state;

    public Image objectOverride;

    public InstantiatePrefab scriptParticulas;

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);

        scriptParticulas.DoInstantiate();

        ToolConfigStaticCustomer activeAodata = (ToolConfigStaticCustomer)actionObject.data;

        if (scene == null)
            scene = (CustomersScene)SingletonGameObject<GameManager>.Instance.currentScene;

        // The material goes onto the Image on this same GameObject, found again on each drop.
        objectOverride = GetComponent<Image>();

        state = scene.currentState as CustomersBaseState;

        objectOverride.material = activeAodata.material;

        scene.OnActionZoneDoActionAdhesiveTap(transform);

        scene.PlayAudio("Adhesive_Drop");

        if (scene.GetSceneHelpManager() != null){
            scene.GetSceneHelpManager().Stop();
        }

        DeactivateHelp();
    }
}
