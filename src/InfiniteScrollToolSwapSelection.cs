using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Creates a generic infinite scroll that dinamically recycles gameobjects.
/// Here you can extend it to make your own infinite scroll effect.
/// This should be attached to the ScrollRect holding the children game objects you want to recycle.
/// </summary>
public class InfiniteScrollToolSwapSelection : InfiniteScrollBase
{
    #region Public variables
    /**
     * Holds all sprites
    **/
    public List<Sprite> spriteList;
    /**
     * If you want to recalculate the size based on Rect Transform based on Sprite rect.
     * If so, all InfiniteScroll elements need to be the same size width.
    **/
    public bool rescaleRectBasedOnSprite;
    /**
     * <summary>
     * Holds all elements config
     * </summary>
    **/
    public List<ToolConfigStatic> toolConfigList;
    #endregion

    #region Private variables
    /**
     * Holds all elements used by this infinite scroll
    **/
    [Debug]
    public List<InfScrollToolSwapElement> _infScrollElements;
    /// <summary>
    /// Indices of the data at the min and max slots. In this class spriteList only sets sizes and,
    /// with toolConfigList, the wrap length, and the elements get just the config.
    /// </summary>
    protected int _toolMinPivot;
    protected int _toolMaxPivot;
    /// <summary>
    /// When false, Initialize only gathers references, and ReBuild must fill the slots.
    /// </summary>
    public bool initializeOnStart = true;
    protected List<Vector2> _overrideRectSizeList = new List<Vector2>();
    private bool _isSetup = true;
    public bool repositionOnRebuild = true;
    #endregion

    #region Virtual functions

    /**
    *  THIS MUST BE INITIALIZED BEFORE START. You can call this function explicitly from other script if you need.
    **/
    protected override void Start()
    {
        base.Start();
        Initialize();
    }
    /**
     * Initialize all vars
    **/
    protected override void Initialize()
    {
        if (!_initialized)
        {
            base.Initialize();

            // Set reference
            _toolMinPivot = 0;
            _toolMaxPivot = 0;

            // Set InfScroll element references
            _infScrollElements = new List<InfScrollToolSwapElement>();
            for (int i = 0; i < _rectTransformList.Count; i++)
            {
                // Get References
                InfScrollToolSwapElement infScrollElement = _rectTransformList[i].GetComponent<InfScrollToolSwapElement>();
                // The fill loops and swaps index _infScrollElements and _rectTransformList with the
                // same i, so a skipped slot leaves the row too.
                if (infScrollElement == null)
                {
                    Debug.LogWarning(string.Format("[InfiniteScrollToolSwapSelection] {0} is wrong configured!!", _rectTransformList[i].gameObject.name));
                    _rectTransformList.RemoveAt(i--);
                    continue;
                }
                // Set all vars
                _infScrollElements.Add(infScrollElement);
            }
            _maxPivot = _rectTransformList.Count - 1;
            if (initializeOnStart)
            {
                // Check if it's well configured
                if (spriteList == null || spriteList.Count < _rectTransformList.Count)
                {
                    Debug.LogWarning("[InfiniteScrollToolSwap] spriteList is NULL || has less Images than RecTransform in Scroll");
                    // These returns skip _initialized = true, so the next call reruns the whole
                    // body, base.Initialize included.
                    return;
                }
                if (toolConfigList == null || toolConfigList.Count < _rectTransformList.Count)
                {
                    Debug.LogWarning("[InfiniteScrollToolSwap] toolConfigList is NULL || has less Toolconfig than rectTransform in Scroll");
                    return;
                }

                // If needed, calculate data based on sprite size
                if (rescaleRectBasedOnSprite)
                {
                    // One size per sprite, so the swaps can look up any sprite index.
                    UpdateRectSizeListBasedOnSprite();
                }

                // Fill vars with sprites
                for (int i = 0; i < _infScrollElements.Count; i++)
                {
                    // If rescaleRectBasedOnSprite is true, rescale the rect transform sice
                    if (rescaleRectBasedOnSprite)
                    {
                        _rectTransformList[i].sizeDelta = _overrideRectSizeList[i];
                    }

                    // Set infScroll elements
                    _infScrollElements[i].Setup(toolConfigList[i]);

                    // Update pivot
                    _toolMaxPivot++;
                }
                // re-set the vectors
                if(rescaleRectBasedOnSprite)
                {
                    // Positions are recomputed after the sizes change.
                    RepositionScrollElements();
                }
                _toolMaxPivot--;
            }
            _initialized = true;
        }
    }

    /// <summary>
    /// Keeps slot 0's cross-axis size and scales the other axis by the sprite's width/height.
    /// Horizontal, 100 high with a 200x100 sprite: 200x100. Vertical, 80 wide: 80x40.
    /// </summary>
    private void UpdateRectSizeListBasedOnSprite()
    {
        // Clear all elements
        _overrideRectSizeList.Clear();

        // Get original values
        float targetWidth = _rectTransformList[0].rect.width;
        float targetHeight = _rectTransformList[0].rect.height;
        float sRelation = 0;

        // Check if ScrollRect is horizontal, if so then fix the height
        if (horizontal)
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
                sRelation = spriteList[i].rect.width / spriteList[i].rect.height;
                _overrideRectSizeList.Add(new Vector2(targetHeight * sRelation, targetHeight));
            }
        }
        else
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
                sRelation = spriteList[i].rect.width / spriteList[i].rect.height;
                _overrideRectSizeList.Add(new Vector2(targetWidth, targetWidth / sRelation));
            }
        }
    }

    /// <summary>
    /// As in Initialize, a list with fewer entries than slots logs and returns, leaving the slots
    /// as they were.
    /// </summary>
    public virtual void ReBuild()
    {
        // If not initialized, do it so we have all needed vars
        if (!_initialized)
        {
            Initialize();
        }
        // Check need vars faound
        if (spriteList == null)
        {
            Debug.LogWarning("[InfiniteScrollToolSwap] spriteList is NULL");
            return;
        }
        if(toolConfigList == null)
        {
            Debug.LogWarning("[InfiniteScrollToolSwap] toolDataList is NULL");
            return;
        }
        if (spriteList.Count < _infScrollElements.Count)
        {
            Debug.LogWarning("[InfiniteScrollToolSwap] spriteList has less Sprites than infScrollElements in Scroll");
            return;
        }
        if (toolConfigList.Count < _infScrollElements.Count)
        {
            Debug.LogWarning("[InfiniteScrollToolSwap] toolData has less ToolConfig than InfScrollElements in Scroll");
            return;
        }

        // If needed, calculate data based on sprite size
        if(rescaleRectBasedOnSprite)
        {
            UpdateRectSizeListBasedOnSprite();
        }

        // If it's clear, set some vars
        _toolMinPivot = 0;
        _toolMaxPivot = 0;
        // Set Sprites
        for (int i = 0; i < _rectTransformList.Count; i++)
        {
            // The i-th slot of the row from the min one, which the scroll may have moved off 0.
            int slot = (_minPivot + i) % _rectTransformList.Count;
            // If rescaleRectBasedOnSprite is true, rescale the rect transform sice
            if (rescaleRectBasedOnSprite)
            {
                _rectTransformList[slot].sizeDelta = _overrideRectSizeList[_toolMaxPivot];
            }
            // Set infScroll elements
            _infScrollElements[slot].Setup(toolConfigList[i]);

            _toolMaxPivot++;
        }
        // re-calculate position based on size
        if (repositionOnRebuild)
        {
            RepositionScrollElements();
        }
        // Leaves the max pivot on the last filled index, then every child is sent OnScrollUpdate.
        _toolMaxPivot--;

        // Update gameObjects
        BroadcastMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }

    /**
     * This methods changes the upper object with the bottom one
    **/
    protected override void SwapMaxMin()
    {
        // Wraps to the shorter list's last index, as the pivots index both lists. So neither list
        // may be empty.
        _toolMaxPivot--;   if (_toolMaxPivot < 0)
        {
            _toolMaxPivot = Mathf.Min(spriteList.Count - 1, toolConfigList.Count - 1);
        }
        _toolMinPivot--;   if(_toolMinPivot < 0)
        {
            _toolMinPivot = Mathf.Min(spriteList.Count - 1, toolConfigList.Count - 1);
        }
        
        if(rescaleRectBasedOnSprite)
        {
            // The slot one before the current min, wrapping to the last slot. It is resized before
            // the base swap.
            int i = _minPivot - 1;
            if(i < 0)
            {
                i = _rectTransformList.Count-1;
            }
            _rectTransformList[i].sizeDelta = _overrideRectSizeList[_toolMinPivot];
        }
        base.SwapMaxMin();
        // Only the recycled min slot is set up and notified.
        _infScrollElements[_minPivot].Setup(toolConfigList[_toolMinPivot]);
        _infScrollElements[_minPivot].gameObject.SendMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }
    /**
     * This methods changes the buttom object with the upper one
    **/
    protected override void SwapMinMax()
    {
		// Either list's end resets the pivot to 0. With 5 sprites and 5 configs, max 4 becomes 0.
		_toolMaxPivot++; if (_toolMaxPivot >= spriteList.Count || _toolMaxPivot >= toolConfigList.Count)
        {
            _toolMaxPivot = 0;
        }
        _toolMinPivot++; if (_toolMinPivot >= spriteList.Count || _toolMinPivot >= toolConfigList.Count)
        {
            _toolMinPivot = 0;
        }

        if (rescaleRectBasedOnSprite)
        {
            // The slot one after the current max, wrapping to 0. It is resized before the base
            // swap.
            int i = _maxPivot + 1;
            if(i >= _rectTransformList.Count)
            {
                i = 0;
            }
            _rectTransformList[i].sizeDelta = _overrideRectSizeList[_toolMaxPivot];
        }
        base.SwapMinMax();

        _infScrollElements[_maxPivot].Setup(toolConfigList[_toolMaxPivot]);

        _infScrollElements[_maxPivot].gameObject.SendMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region Infinite Scroll functions
    /// <summary>
    /// The argument is a slot position in _infScrollElements, not a tool index. Any value with no
    /// match, such as -1, deselects all.
    /// </summary>
    public void SetSelected(int selected)
    {
        for (int i = 0; i < _infScrollElements.Count; i++)
        {
            _infScrollElements[i].SetSelected(i == selected);
        }
    }
    /// <summary>
    /// Matches by GameObject reference. Null or an object that is not one of the slots deselects
    /// all.
    /// </summary>
    public void SetSelected(GameObject _gameObject)
    {
        for (int i = 0; i < _infScrollElements.Count; i++)
        {
            _infScrollElements[i].SetSelected(_infScrollElements[i].gameObject == _gameObject);
        }
    }
    #endregion

    #region Usefull functions
    #endregion

    #region Seter Getter
    #endregion

    #region Coroutine
    #endregion
}
