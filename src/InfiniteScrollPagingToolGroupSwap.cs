using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates a generic infinite scroll that dinamically recycles gameobjects.
/// Here you can extend it to make your own infinite scroll effect.
/// This should be attached to the ScrollRect holding the children game objects you want to recycle.
/// </summary>
public class InfiniteScrollPagingToolGroupSwap : InfiniteScrollPagingBase
{
    #region Public variables
    /// <summary>
    /// Ring of page data. The slots show a moving window into it, and both page pivots wrap at its
    /// Count.
    /// </summary>
    public List<ToolPageConfigStatic> toolPageConfigList;
    #endregion

    #region Private variables
    private List<AOPageSetup> _aoPageSetupList;
    /// <summary>
    /// Index into _aoPageSetupList of the slot nearest the main camera, set only by
    /// UpdatePageVisiblePivot. It is a slot index, not a config index.
    /// </summary>
    public int pageVisiblePivot = 0;
    /// <summary>
    /// Indices into toolPageConfigList of the pages shown at the min and max slots. Every swap
    /// moves both by one, wrapping together.
    /// </summary>
    protected int _pageMinPivot;
    protected int _pageMaxPivot;
    private int _lastPageVisiblePivot;
    #endregion

    #region Events & Delegates
    public delegate void OnVisiblePageChange(AOPageSetup page);
    public event OnVisiblePageChange OnPageChange;
    #endregion

    #region Virtual functions
    /**
     * Initialize all vars
    **/
    protected override void Initialize()
    {
        if (!_initialized)
        {
            base.Initialize();

            // Set AOPageSetup
            _aoPageSetupList = new List<AOPageSetup>();
            // The swaps index _aoPageSetupList with the base slot pivots, so a child without an
            // AOPageSetup is skipped and leaves the row too.
            for (int i = 0; i < _childRectTransformList.Count; i++)
            {
                AOPageSetup aoPageSetup = _childRectTransformList[i].GetComponent<AOPageSetup>();
                if (aoPageSetup == null)
                {
                    Debug.LogWarning("[InfiniteScrollPagingToolGroupSwap] Did you forgot some AOPageSetup??");
                    _childRectTransformList.RemoveAt(i--);
                    continue;
                }
                _aoPageSetupList.Add(aoPageSetup);
            }
            _maxPivot = _childRectTransformList.Count - 1;

            // Updates the page index, we have this because we want to repostion the scroll in the center
            // of the WorldSpace so by defalut at the start up we could already know wich page was
            // selected/focused.
            UpdatePageVisiblePivot(false);

            // Updates
            _initialized = true;
        }
    }

    /**
     * This methods changes the upper object with the bottom one
    **/
    protected override void SwapMaxMin()
    {
        // The base swap runs first, so _minPivot already names the slot that the rebuild below
        // must fill.
        base.SwapMaxMin();
        // Backward step with wrap to the last config. With 5 configs and pages 0..2 shown, min
        // 0/max 2 becomes min 4/max 1.
        _pageMaxPivot--;   if (_pageMaxPivot < 0)
        {
            _pageMaxPivot = toolPageConfigList.Count-1;
        }
        _pageMinPivot--;   if(_pageMinPivot < 0)
        {
            _pageMinPivot = toolPageConfigList.Count-1;
        }
        // Only the recycled slot is rebuilt. The other slots keep their pages.
        _aoPageSetupList[_minPivot].ReBuild(toolPageConfigList[_pageMinPivot].iconTool, toolPageConfigList[_pageMinPivot].toolConfigList, toolPageConfigList[_pageMinPivot].commonToolData);

        // Updates the page index to be able to dispatch events when a page changes
        UpdatePageVisiblePivot(true);

    }
    /**
     * This methods changes the buttom object with the upper one
    **/
    protected override void SwapMinMax()
    {
        base.SwapMinMax();
        // Forward step with wrap to 0. With 5 configs, min 2/max 4 becomes min 3/max 0.
        _pageMaxPivot++; if (_pageMaxPivot >= toolPageConfigList.Count)
        {
            _pageMaxPivot = 0;
        }
        _pageMinPivot++; if (_pageMinPivot >= toolPageConfigList.Count)
        {
            _pageMinPivot = 0;
        }
        // Only the slot moved to the max end gets new page data.
        _aoPageSetupList[_maxPivot].ReBuild(toolPageConfigList[_pageMaxPivot].iconTool, toolPageConfigList[_pageMaxPivot].toolConfigList, toolPageConfigList[_pageMaxPivot].commonToolData);

        // Updates the page index to be able to dispatch events when a page changes
        UpdatePageVisiblePivot(true);
    }

    /// <summary>
    /// Puts config i into slot i, from config 0 up. There must be at least as many configs as
    /// slots; otherwise it logs and returns without building anything.
    /// </summary>
    public virtual void ReBuild()
    {
        // If not initialized, do it so we have all needed vars
        if (!_initialized)
        {
            Initialize();
        }

        // Check if it's well configured
        if (toolPageConfigList == null)
        {
            Debug.LogWarning("[InfiniteScrollPagingToolGroupSwap] toolPageConfigList is NULL");
            return;
        }
        if (toolPageConfigList.Count < _aoPageSetupList.Count)
        {
            Debug.LogWarning("[InfiniteScrollPagingToolGroupSwap] toolPageConfigList has less PageConfigs than AOPageSetups in Scroll");
            return;
        }

        // If it's clear, then build some vars
        _pageMinPivot = 0;
        _pageMaxPivot = 0;

        // Cache gameObject instances
        AOPageSetup aoPageSetup;
        ToolPageConfigStatic toolPageConfigStatic;

        // Build pages
        for (int i = 0; i < _aoPageSetupList.Count; i++)
        {
            // Cache gameObject instances
            aoPageSetup = _aoPageSetupList[i];
            toolPageConfigStatic = toolPageConfigList[_pageMaxPivot];

            // Build page
            aoPageSetup.ReBuild(toolPageConfigStatic.iconTool, toolPageConfigStatic.toolConfigList, toolPageConfigStatic.commonToolData);


            _pageMaxPivot++;
        }
        // The loop leaves the max pivot one past the last page built. With 3 slots it ends at 3
        // and drops back to 2, while min stays 0.
        _pageMaxPivot--;
    }
    #endregion

    #region Infinite Scroll functions
    /// <summary>
    /// Picks the slot whose world x/y is nearest to Camera.main's x/y, ignoring z, so a main camera
    /// must exist. With strict "&lt;", ties go to the lowest index. An empty or null list keeps the
    /// previous pivot. OnPageChange fires only when the flag is set and the pivot actually moved.
    /// </summary>
    private void UpdatePageVisiblePivot(bool checkOnPageChange)
    {
        // Update paginator position. We do this so we can check if page has been changed and raise apropiate events
        _lastPageVisiblePivot = pageVisiblePivot;

        // Build game object camera position
        Vector2 cameraPosition = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y);

        // Update nearest distance between camera and AOPageSetups
        float distanceNearest = Mathf.Infinity;
        float distance;
        Vector2 recTransPosition;
        RectTransform currentRecTransform;
        // Check if the distance between this page and camera is lower than the pivot one
        // If it's lower, then update the pivot (the page that it's focused)
        if (_aoPageSetupList != null && _aoPageSetupList.Count > 0)
        {
            for (int i = 0; i < _aoPageSetupList.Count; i++)
            {
                currentRecTransform = _aoPageSetupList[i].transform as RectTransform;
                recTransPosition = new Vector2(currentRecTransform.transform.position.x,
                                                    currentRecTransform.transform.position.y);
                distance = Vector2.Distance(recTransPosition, cameraPosition);
                if (distance < distanceNearest)
                {
                    pageVisiblePivot = i;
                    distanceNearest = distance;
                }
            }
        }

        // We check if this is the first time the scroll has been repositioned or there is really a change
        if (checkOnPageChange && _lastPageVisiblePivot != pageVisiblePivot && OnPageChange != null)
        {
            // Listeners receive the slot component, not its ToolPageConfigStatic.
            OnPageChange(GetVisibleAOPageSetup());
        }
    }
    #endregion

    /// <summary>
    /// Nulls each entry but keeps the list length, so Count checks still pass and reads return
    /// null. The list object itself is changed, so any other holder of it sees the nulls.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Release page configs
        if (toolPageConfigList != null)
        {
            for (int i = 0; i < toolPageConfigList.Count; i++)
            {
                toolPageConfigList[i] = null;
            }
        }
    }

    #region Usefull functions
    /**
     * returns the visible page by checking the page index. Sets by UpdatePageVisiblePivot.
    **/
    public ToolPageConfigStatic GetVisibleToolPageConfig()
    {
        // The visible slot shows the page as many steps after _pageMinPivot as it is slots after
        // _minPivot. Returns null when the pivot falls outside the slots or there are no configs.
        if (pageVisiblePivot >= 0 && pageVisiblePivot < _aoPageSetupList.Count && toolPageConfigList.Count > 0)
        {
            return toolPageConfigList[(_pageMinPivot + (pageVisiblePivot - _minPivot + _aoPageSetupList.Count) % _aoPageSetupList.Count) % toolPageConfigList.Count];
        }
        return null;
    }
    public AOPageSetup GetVisibleAOPageSetup()
    {
        // _aoPageSetupList is null until Initialize has run.
        if (pageVisiblePivot >= 0 && pageVisiblePivot < _aoPageSetupList.Count)
        {
            return _aoPageSetupList[pageVisiblePivot];
        }
        return null;
    }
    #endregion

    #region Seter Getter
    #endregion

    #region Coroutine
    #endregion
}
