/*
 * Tissue paper step. On init it caches the scene from gameData, rebuilds the tool scroll for its
 * stateId and plays its sound. On each update it marks itself finished once the scene's progress
 * count for that stateId reaches 0. On finish it drops the scene reference and hides the Images
 * under product.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine.UI;

public class TissuePaperState : CustomersBaseState
{
    //References
    private CustomersScene _sceneRef;
    public GameObject product;

    public TissuePaperState()
    {

    }

    public override void InitState()
    {
        base.InitState();
        // The direct cast throws if gameData is not a CustomersScene.
        _sceneRef = (CustomersScene)gameData;

        _sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim(stateId);

        _sceneRef.PlayAudio("Customers_Tissue");
    }

    public override void UpdateState()
    {
        // After FinishState clears the reference, any further update logs a warning and returns.
        if (_sceneRef == null)
        {
            Debug.LogWarning("[TissuePaperStateState] _sceneRef == NULL");
            return;
        }

        if (_sceneRef.GetProgressCount(stateId) == 0)
        {
            stateFinished = true;
        }
    }

    public override void FinishState()
    {
        base.FinishState();
        _sceneRef = null;

        DeactivateImages(product);
    }

    public void DeactivateImages(GameObject root)
    {
       // GetComponentsInChildren also returns the root's own Image, and by default it skips
       // inactive children.
       Image[] images = root.GetComponentsInChildren<Image>();
       for(int i=0; i < images.Length; i++)
       {
            images[i].enabled = false;
       }
    }
}
