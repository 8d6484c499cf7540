/*
 * Fills a fixed set of scroll slot objects with tool data and hides the slots that get no data.
 * Initialize caches each usable slot's Image, starting material and ActionObject into three
 * parallel lists, and it runs once, on Start or on the first ReBuild, whichever comes first.
 * ReBuild then copies each config's data, type, sprite and material into the slot with the same
 * index, and broadcasts a scroll update. ResetOnDragActionObjects resets any drag slot that is
 * still being dragged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AOPageSetupEscaparate : MonoBehaviour 
{
    // The game objects supported
    public List<GameObject> toolObList;
    /// <summary>
    /// Filled by Initialize, together with the two lists below, so that index i in all three lists
    /// refers to the same slot.
    /// </summary>
    public List<Image> _imageList;
    public List<Material> _materialList;
    public List<ActionObject> _actionObjectList;
    /// <summary>
    /// Lets Start and ReBuild share one initialization, so the lists are built only once.
    /// </summary>
    private bool _initialized;

    #region MonoBehaviourFunctions

    private void Start()
    {
        // If not initialized
        if(!_initialized)
        {
            Initialize();
        }
    }

    #endregion

    #region Functionality

    private void Initialize()
    {
        // The lists are replaced rather than cleared, so any entries assigned from outside are
        // discarded.
        _imageList = new List<Image>();
        _materialList = new List<Material>();
        _actionObjectList = new List<ActionObject>();

        for(int i = 0; i < toolObList.Count; i++)
        {
            Image _image = toolObList[i].GetComponent<Image>();
            ActionObject _ao = toolObList[i].GetComponent<ActionObject>();

            // A slot without an Image, without an image material or without an ActionObject is
            // skipped, so these lists can end up shorter than toolObList.
            if (_image == null || _image.material == null || _ao == null)
            {
                Debug.LogWarning(string.Format("[AOPageSetup] {0} is wrong configured!!", gameObject.name));
                continue;
            }

            _imageList.Add(_image);
            _materialList.Add(_image.material);
            _actionObjectList.Add(_ao);
        }
        _initialized = true;
    }

    public void ReBuild (List<ToolConfigStaticEscaparate> toolConfigList)
    {
        // If not initialized
        if (!_initialized)
        {
            Initialize();
        }

        // Debug
        if (toolConfigList == null || toolConfigList.Count < toolObList.Count)
        {
            Debug.LogWarning(string.Format("[AOPageSetup.ReBuild] mismatch parameters",0));
        }

        int i = 0;

        // Recorremos la información recibida y establecemos las imágenes del progreso
        ActionObjectDrag _ao = null;
        for (i = 0; i < toolConfigList.Count; i++)
        {
            // Borramos la ayuda en caso de que la hubiese
            _ao = _actionObjectList [i] as ActionObjectDrag;
            if (_ao != null)
            {
                _ao.StopHelp ();
            }
            // A slot hidden by an earlier rebuild with fewer configs is made visible again here.
            _actionObjectList[i].gameObject.SetActive(true);

            _actionObjectList[i].data = toolConfigList[i];
            _actionObjectList[i].actionObjectType = toolConfigList[i].aoType;
            _imageList[i].overrideSprite = toolConfigList[i].sprite;
            _imageList[i].material = toolConfigList[i].material;
        }

        // Deactivate the remaining items
        for (; i < toolObList.Count; i++)
        {
            _actionObjectList[i].gameObject.SetActive(false);
        }

        // Reaches this object and all of its children, and raises no error if none of them handles
        // OnScrollUpdate.
        BroadcastMessage("OnScrollUpdate", SendMessageOptions.DontRequireReceiver);
    }

    public void ResetOnDragActionObjects()
    {
        for (int i=0; i < _actionObjectList.Count; i++)
        {
            // Only drag slots can be dragging; any other ActionObject is left as it is.
            if(_actionObjectList[i] is ActionObjectDrag && ((ActionObjectDrag)_actionObjectList[i]).dragging)
            {
                _actionObjectList[i].ResetActionObject();
            }
        }
    }

    #endregion

    #region MonoBehaviour

    private void OnDestroy()
    {
    }

    #endregion
}
