/*
 * Registers the target transforms of each customer state with the scene when the scene
 * initializes, one list per state id. ResetState later clears an id and re-adds its list. Only
 * Tissue_Paper, Gift_Paper and Ribbon are re-added; any other id is left with no list.
 */
using System.Collections.Generic;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
public class CustomersStatesSetup : ScenePlug
{
    protected CustomersScene _scene;

    public List<Transform> Tissue_Paper = new List<Transform>();
    public List<Transform> Gift_Paper = new List<Transform>();
    public List<Transform> Adhesive_Tap = new List<Transform>();
    public List<Transform> Ribbon = new List<Transform>();
    public List<Transform> Cash = new List<Transform>();
    public List<Transform> CreditCard = new List<Transform>();


    protected override void OnSceneInit(BaseScene scene)
    {
        base.OnSceneInit(scene);
        _scene = scene as CustomersScene;
        // These ids must match the states' stateId values, because states query their progress by
        // their own id. Adding the same id twice throws.
        _scene.AddProgressState("Tissue_Paper", Tissue_Paper);
        _scene.AddProgressState("Gift_Paper", Gift_Paper);
        _scene.AddProgressState("Adhesive_Tap", Adhesive_Tap);
        _scene.AddProgressState("Ribbon", Ribbon);
        _scene.AddProgressState("Cash", Cash);
        _scene.AddProgressState("CreditCard", CreditCard);
    }

    public void ResetState(string stateId)
    {
        _scene.ClearState(stateId);
        switch (stateId)
        {
            case "Tissue_Paper":
                _scene.AddProgressState(stateId, Tissue_Paper);
                break;
            case "Gift_Paper":
                _scene.AddProgressState(stateId, Gift_Paper);
                break;
            case "Ribbon":
                _scene.AddProgressState(stateId, Ribbon);
                break;            
        }
    }
}
