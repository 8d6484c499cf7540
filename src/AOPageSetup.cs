/*
 * Fills one page of tool slots from configuration data. Start caches each slot's Image, its
 * material and its ActionObject into parallel lists, and skips any slot missing one of them with a
 * warning. ReBuild later swaps sprites, materials and data on those cached slots and on the page
 * icon, so Start must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AOPageSetup : MonoBehaviour
{
	public GameObject iconOb;
	public List<GameObject> toolObList;

	Image iconImage;
	Material iconMaterial;

	List<Image> _imageList;
	List<Material> _materialList;

	public List<ActionObject> _actionObjectList;

	public Object commonToolData;
	
	Material newAOMaterial;

	void Start ()
	{
		_imageList = new List<Image>();
		_materialList = new List<Material>();

		_actionObjectList = new List<ActionObject>();

		iconImage = iconOb.GetComponent<Image>();
		iconMaterial = iconImage.material;
		for( int i = 0; i < toolObList.Count; i ++ )
		{
			Image image = toolObList[i].GetComponent<Image>();
			ActionObject actionObject = toolObList[i].GetComponent<ActionObject>();

			if( image == null || image.material == null || actionObject == null )
			{
				Debug.LogWarning( string.Format("[AOPageSetup] {0} is wrong configured!!", this.gameObject.name ) );
			}else
			{
				_imageList.Add( image );
				_materialList.Add( image.material );

				_actionObjectList.Add( actionObject );
			}
		}
	}

	public void ReBuild( ToolConfigStatic iconConfig, List<ToolConfigStatic> toolConfigList, Object data )
	{
		// The config list may be longer than the slot list, and only its first toolObList.Count
		// entries are used; for example, 6 configs and 4 slots fill slots 0 to 3.
		if( iconConfig == null || toolConfigList == null || toolConfigList.Count < toolObList.Count )
		{
			Debug.LogWarning( string.Format("[AOPageSetup.ReBuild] mismatch parameters" ) );
		}else
		{
			iconImage.overrideSprite = iconConfig.sprite;
			iconImage.material = iconConfig.material;

			for( int i = 0; i < toolObList.Count; i ++ )
			{
				_imageList[i].overrideSprite = toolConfigList[i].sprite;
				_imageList[i].material = toolConfigList[i].material;
				
				_actionObjectList[i].data = toolConfigList[i];

				// A slot that is already selected gets a fresh colorized copy of its
				// selectedMaterial.
				if( _actionObjectList[i].selected )
				{
					ManageSelectedAO( _actionObjectList[i] );
				}
			}

			commonToolData = data;
		}

		// This runs even when the parameters were rejected, so receivers on this object and its
		// children refresh either way.
		BroadcastMessage( "OnScrollUpdate", SendMessageOptions.DontRequireReceiver );
	}

	void ManageSelectedAO( ActionObject actionObject )
	{
		// Only one colorized material is kept: the previous one is destroyed before its
		// replacement is made, so repeated rebuilds do not accumulate materials.
		if( newAOMaterial != null )
		{
			Destroy( newAOMaterial );
		}
		
		newAOMaterial = ColorizeUtils.ColorizeActionObject( actionObject, actionObject.selectedMaterial );
	}

	protected virtual void OnDestroy()
	{
		if( _actionObjectList != null )
		{
			for( int i = 0; i < _actionObjectList.Count; i ++ )
			{
				_actionObjectList[i] = null;
			}
			_actionObjectList.Clear();
		}

		// Releases the last colorized material, which this component created and owns.
		if( newAOMaterial != null )
		{
			Destroy( newAOMaterial );
		}
	}

}
