/*
 * Handles a tool dropped on the customer's item: it spawns particles, plays the drop sound (and a
 * tissue-paper sound the first time tissue is dropped here), and resets the current state's setup.
 * It then applies the tool's material to the four flaps and state-specific parts, shows the flaps
 * opening, and activates the human hold zones. DoAction caches the scene's current state in the
 * state field, and SetMaterials and SetImages both read that field, so they work only after
 * DoAction has set it.
 */
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;

using System.Collections.Generic;

public class CustomersDraggableActionZone : ActionZone
{
    CustomersScene scene;
    CustomersBaseState state;

    public CustomersStatesSetup sceneSetup;
    public Image objectOverride;
    public Image finalObjectOverride;
    public GameObject ribbonFinal;

    public InstantiatePrefab scriptParticulas;

    public List<GameObject> HumanZones = new List<GameObject>();

    bool firstTime = true;

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);

        scriptParticulas.DoInstantiate();

        // The direct cast throws InvalidCastException if the dropped object's data is not a
        // ToolConfigStaticCustomer.
        ToolConfigStaticCustomer activeAodata = (ToolConfigStaticCustomer)actionObject.data;

        if (scene == null)
            scene = SingletonGameObject<GameManager>.Instance.currentScene as CustomersScene;

        scene.PlayAudio("Customers_Drop_Item");

        // firstTime belongs to this zone instance, so the extra tissue sound plays once per zone
        // however many tissues are dropped afterwards.
        if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.TISSUE_PAPER && firstTime)
        {
            firstTime = false;

            scene.PlayAudio("Tissue_Paper");
        }

        state = scene.currentState as CustomersBaseState;
        // The state is re-read on every drop because the scene's current state changes between
        // steps, and it is reset before any material or image is applied.
        sceneSetup.ResetState(state.stateId);

        SetMaterials(activeAodata);

        SetImages();

        // Enabling the hold zones last means they only become usable once the flaps are visible
        // and opening.
        scene.ActiveHumanZones();
    }

    public void SetMaterials(ToolConfigStaticCustomer activeAodata)
    {
        state.leftImage.GetComponent<Image>().material = activeAodata.material;
        state.downImage.GetComponent<Image>().material = activeAodata.material;
        state.rigthImage.GetComponent<Image>().material = activeAodata.material;
        state.upImage.GetComponent<Image>().material = activeAodata.material;

        // The stateId must equal these literal strings exactly for the tissue base and ribbon
        // parts to get the material.
        if (state.stateId == "Tissue_Paper")
        {
            state.PaperBase.GetComponent<Image>().material = activeAodata.material;

            state.firstPlace.SetActive(true);
        }

        if (state.stateId == "Ribbon")
        {
            ribbonFinal.GetComponent<Image>().material = activeAodata.material;
        }
    }

    /// <summary>
    /// The sprite comes from the same state as the flaps, and the flaps are shown before the open
    /// animation is started, since an inactive animator plays nothing.
    /// </summary>
    public void SetImages()
    {
        CustomersBaseState currentState = scene.currentState as CustomersBaseState;

        state.leftImage.GetComponent<Image>().sprite  = currentState.fistImage;
        state.leftImage.SetActive(true);
        state.leftImage.GetComponent<Animator>().Play("open", 0);

        state.rigthImage.GetComponent<Image>().sprite = currentState.fistImage;
        state.rigthImage.SetActive(true);
        state.rigthImage.GetComponent<Animator>().Play("open", 0);

        state.downImage.GetComponent<Image>().sprite  = currentState.fistImage;
        state.downImage.SetActive(true);
        state.downImage.GetComponent<Animator>().Play("open", 0);

        state.upImage.GetComponent<Image>().sprite    = currentState.fistImage;
        state.upImage.SetActive(true);
        state.upImage.GetComponent<Animator>().Play("open", 0);

        // finishPlace is the parent that CustomersHumanHoldZone moves each flap under after its
        // close animation.
        state.finishPlace.SetActive(true);
    }
}
