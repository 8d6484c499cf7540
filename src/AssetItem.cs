/*
 * Serializable record that pairs an asset path and requested type with the loaded Unity object.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


#region AssetItem
[Serializable]
public class AssetItem
{
    public string assetPath;
    public Type assetType;
    public Object asset;

    public AssetItem(string assetPath, Type assetType, Object asset)
    {
        this.assetPath = assetPath;
        this.assetType = assetType;
        this.asset = asset;
    }

    /// <summary>
    /// The finalizer only clears the reference; it unloads nothing.
    /// </summary>
    ~AssetItem()
    {
        asset = null;
    }
}
#endregion
