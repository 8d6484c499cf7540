using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Creates a generic infinite scroll that dinamically recycles gameobjects.
/// Here you can extend it to make your own infinite scroll effect.
/// This should be attached to the ScrollRect holding the children game objects you want to recycle.
/// </summary>
public class InfiniteScrollToolSwap : InfiniteScrollBase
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
     * Holds all images used by this infinite scroll
    **/
    protected List<Image> _imageList;
    /// <summary>
    /// Each image's material as found at Initialize, in the same order as _imageList.
    /// </summary>
    protected List<Material> _materialList;
    /// <summary>
    /// Kept parallel to _imageList. A slot that fails the checks in Initialize is left out of all
    /// three lists and out of _rectTransformList at once.
    /// </summary>
    public List<ActionObject> _actionObjectList;
    /// <summary>
    /// Indices into spriteList/toolConfigList of the data at the min and max slots. They always
    /// move together.
    /// </summary>
    [Debug]
    public int _toolMinPivot;
    [Debug]
    public int _toolMaxPivot;
    /// <summary>
    /// When false, Initialize only gathers references, and ReBuild must fill the slots.
    /// </summary>
    public bool initializeOnStart = true;
    protected List<Vector2> _overrideRectSizeList = new List<Vector2>();
    private bool _isSetup = true;
    /// <summary>
    /// Only ReBuild reads this flag. Initialize repositions only when rescaling.
    /// </summary>
    public bool repositionOnRebuild = true;
    #endregion

    #region Virtual functions

    /**
    *  THIS MUST BE INITIALIZED BEFORE START. You can call this function explicitly from other script if you need.
    **/
    protected override void Start()
    {
        base.Start();
        // Initialize guards itself with _initialized, so an earlier explicit call makes this one
        // do nothing.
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

            // Set Images & ActionObject references
            _imageList = new List<Image>();
            _materialList = new List<Material>();
            _actionObjectList = new List<ActionObject>();
            for (int i = 0; i < _rectTransformList.Count; i++)
            {
                // Get References
                Image im = _rectTransformList[i].GetComponent<Image>();
                ActionObject actObj = _rectTransformList[i].GetComponent<ActionObject>();
                // A slot needs an Image, a material on it and an ActionObject. The fill loops and
                // swaps index these lists and _rectTransformList with the same i, so a skipped slot
                // leaves the row too.
                if (im == null || im.material == null || actObj == null)
                {
                    Debug.LogWarning(string.Format("[InfiniteScrollToolSwap] {0} is wrong configured!!", _rectTransformList[i].gameObject.name));
                    _rectTransformList.RemoveAt(i--);
                    continue;
                }
                // Set all vars
                _imageList.Add(im);
                _materialList.Add(im.material);
                _actionObjectList.Add(actObj);
            }
            _maxPivot = _rectTransformList.Count - 1;
            if (initializeOnStart)
            {
                // Check if it's well configured
                if (spriteList == null || spriteList.Count < _rectTransformList.Count)
                {
                    Debug.LogWarning("[InfiniteScrollToolSwap] spriteList is NULL || has less Images than RecTransform in Scroll");
                    // These returns skip _initialized = true, so the next Initialize or ReBuild
                    // call runs the whole body again, base.Initialize included.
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
                    // Sizes are computed for every sprite, not only for the slots, so the swaps
                    // can look up any sprite index.
                    UpdateRectSizeListBasedOnSprite();
                }

                // Fill vars with sprites
                for (int i = 0; i < _imageList.Count; i++)
                {
                    // If rescaleRectBasedOnSprite is true, rescale the rect transform sice
                    if (rescaleRectBasedOnSprite)
                    {
                        _rectTransformList[i].sizeDelta = _overrideRectSizeList[i];
                    }
                    // Set sprite & material
                    _imageList[i].overrideSprite = spriteList[_toolMaxPivot];
                    // Both the sprite index (_toolMaxPivot) and i start at 0 and step together, so
                    // slot i gets sprite i and config i.
                    _imageList[i].material = toolConfigList[i].material;

                    // Set Action Object
                    _actionObjectList[i].data = toolConfigList[i];
                    _actionObjectList[i].actionObjectType = toolConfigList[i].aoType;

                    // Update pivot
                    _toolMaxPivot++;
                }
                // re-set the vectors
                if(rescaleRectBasedOnSprite)
                {
                    // Per-sprite sizes can differ, so positions are recomputed once every size is
                    // set.
                    RepositionScrollElements();
                }
                // The max pivot ends on the last filled index. With 4 slots it is 3.
                _toolMaxPivot--;
            }
            _initialized = true;
        }
    }

    /// <summary>
    /// Keeps slot 0's size on the cross axis and derives the other axis from each sprite's
    /// width/height. Horizontal, slot 100 high with a 200x100 sprite: 200x100. Vertical, slot 80
    /// wide with the same sprite: 80x40. Needs at least one slot.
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
    /// as they were. The closing broadcast uses DontRequireReceiver, so children without
    /// OnScrollUpdate raise no error.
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
        if (spriteList.Count < _imageList.Count)
        {
            Debug.LogWarning("[InfiniteScrollToolSwap] spriteList has less Sprites than Images in Scroll");
            return;
        }
        if (toolConfigList.Count < _imageList.Count)
        {
            Debug.LogWarning("[InfiniteScrollToolSwap] toolData has less Sprites than Images in Scroll");
            return;
        }

        // If needed, calculate data based on sprite size
        if(rescaleRectBasedOnSprite)
        {
            // Recomputed here because spriteList may have changed since Initialize.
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
            // Set sprite & material
            _imageList[slot].overrideSprite = spriteList[_toolMaxPivot];
            _imageList[slot].material = toolConfigList[i].material;

            // Set Action Object
            _actionObjectList[slot].data = toolConfigList[i];
            _actionObjectList[slot].actionObjectType = toolConfigList[i].aoType;

            _toolMaxPivot++;
        }
        // re-calculate position based on size
        if (repositionOnRebuild)
        {
            // With rescaling on and this flag off, the new sizes keep their old positions.
            RepositionScrollElements();
        }
        _toolMaxPivot--;

        // Update gameObjects
        BroadcastMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }

    /**
     * This methods changes the upper object with the bottom one
    **/
    protected override void SwapMaxMin()
    {
        // With an empty list there is nothing to show, so only the base swap runs and the tool
        // pivots stay put.
        if (spriteList.Count == 0 || toolConfigList.Count == 0)
        {
            base.SwapMaxMin();
            return;
        }
        // Wraps to the shorter list's last index, so the pivot never points past either list. With
        // 6 sprites and 4 configs it wraps to 3.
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
            // the base call, so the base swap runs with the new size in place.
            int i = _minPivot - 1;
            if(i < 0)
            {
                i = _rectTransformList.Count-1;
            }
            _rectTransformList[i].sizeDelta = _overrideRectSizeList[_toolMinPivot];
        }
        base.SwapMaxMin();
        // After the base swap, _minPivot names the recycled slot. Only that slot is refilled and
        // told to update.
        _imageList[_minPivot].overrideSprite = spriteList[_toolMinPivot];
        _imageList[_minPivot].material = toolConfigList[_toolMinPivot].material;
        _actionObjectList[_minPivot].data = toolConfigList[_toolMinPivot];
        _actionObjectList[_minPivot].actionObjectType = toolConfigList[_toolMinPivot].aoType;
        _actionObjectList[_minPivot].gameObject.SendMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }
    /**
     * This methods changes the buttom object with the upper one
    **/
    protected override void SwapMinMax()
    {
        if (spriteList.Count == 0 || toolConfigList.Count == 0)
        {
            base.SwapMinMax();
            return;
        }
        // Either list's end resets the pivot to 0, so the shorter list sets the cycle length.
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
        _imageList[_maxPivot].overrideSprite = spriteList[_toolMaxPivot];
        _imageList[_maxPivot].material = toolConfigList[_toolMaxPivot].material;
        _actionObjectList[_maxPivot].actionObjectType = toolConfigList[_toolMaxPivot].aoType;
        _actionObjectList[_maxPivot].data = toolConfigList[_toolMaxPivot];
        _actionObjectList[_maxPivot].gameObject.SendMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region Infinite Scroll functions
    /// <summary>
    /// Sets every slot to the same type. The next swap or ReBuild resets a recycled slot's type
    /// from its config.
    /// </summary>
    public void SetAllActionObjectType(ActionObjectDefinitions.ActionObjectType aoType)
    {
        for (int i = 0; i < _actionObjectList.Count; i++)
		{
            _actionObjectList[i].actionObjectType = aoType;
		}
    }
    #endregion

    /**
     * Clear lists on destroy to free up resources
    **/
    protected override void OnDestroy()
    {
        // Clear empties the list objects themselves, so any other holder of the same lists sees
        // them empty.
        base.OnDestroy();

        if (spriteList != null)
        {
            spriteList.Clear();
        }
        if (_actionObjectList != null)
        {
            _actionObjectList.Clear();
        }
        if (toolConfigList != null)
        {
            toolConfigList.Clear();
        }
    }

    #region Usefull functions
    #endregion

    #region Seter Getter
    #endregion

    #region Coroutine
    #endregion
}
