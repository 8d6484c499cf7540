/*
 * Knit setup that keeps the Amigurumi action zone's needle prefab in step with the tool page shown
 * in the horizontal scroll. It sets the prefab from the visible page during initialization and
 * again on every page change.
 */
using UnityEngine;

public class AmigurumiSetup : KnitSetup
{

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the handler does not outlive this
        // object.
        horizontalScroll.OnPageChange += OnVisibleToolChange;
    }

    protected override void OnDestroy()
    {
        horizontalScroll.OnPageChange -= OnVisibleToolChange;
        base.OnDestroy();
    }

    public override void InitializeActionZone()
    {
        base.InitializeActionZone();
        AOPageSetup _visibleToolData = horizontalScroll.GetVisibleAOPageSetup();
        ActionObject _patternAO = GetPatternAOOnInit();
        GameObject _commonData = _visibleToolData.commonToolData as GameObject;
        ActionObject _fabricAO = GetFabricAOOnInit();
        // The fabric, pattern and needle prefab are all assigned before actionZone.Initialize
        // runs.
        actionZone.fabricOnInit = _fabricAO;
        actionZone.patternOnInit = _patternAO;
        (actionZone as AmigurumiActionZone).prefabAmigurumiNeedle = _commonData; // coloca o tipo de agulha inicial
        actionZone.Initialize();
    }

    /// <summary>
    /// A null page is ignored, which keeps the previous needle prefab.
    /// </summary>
    private void OnVisibleToolChange(AOPageSetup page)
    {
        // if there is visible tool data available...
        if (page != null)
        {
            /* updates the knitting tool */
            (actionZone as AmigurumiActionZone).prefabAmigurumiNeedle = page.commonToolData as GameObject;
        }
    }

}
