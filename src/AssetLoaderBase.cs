/*
 * Base loader component holding a run state, target asset type and id.
 */
using UnityEngine;
using System;

public class AssetLoaderBase : MonoBehaviour 
{
    #region Enumerators
    public enum LoaderState
    {
        IDLE,
        RUNNING
    }

    #endregion

    #region Properties
    public LoaderState state;
    public System.Type assetType;
      
    private string _id = string.Empty;
    public string Id
    {
        get { return _id; }
        // Setting the id also renames the game object, so id 7 gives AssetLoader_7.
        set 
        {
            _id = value;
            this.gameObject.name = string.Format("AssetLoader_{0}", _id);
        }
    }
    #endregion

    #region Methods
    public virtual void Reset()
    {

    }
    #endregion
}
