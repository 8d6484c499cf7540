using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Configure action objects , material and images (Used for KNIT pages)
/// </summary>
public class AOPageSetupCustomer : MonoBehaviour {

	public List<GameObject> toolObList;

	public List<Image> _imageList;
	public List<Material> _materialList;
	public List<ActionObject> _actionObjectList;
	bool _initialized = false;


	void Start(){
		if(!_initialized)
			Initialize ();		
	}

	void Initialize(){
		_imageList = new List<Image>();
		_materialList = new List<Material>();
		_actionObjectList = new List<ActionObject>();

		for(int i = 0; i<toolObList.Count; ++i)	{			
			Image image = toolObList[i].GetComponent<Image>();			
			ActionObject ao = toolObList[i].GetComponent<ActionObject>();
			
			if(image == null || image.material == null || ao == null) {
				
				Debug.LogWarning( string.Format("[AOPageSetup] {0} is wrong configured!!", this.gameObject.name));
				continue;
			}
			
			_imageList.Add(image);
			_materialList.Add(image.material);
			_actionObjectList.Add(ao);
		}
		_initialized = true;
	}

	/// <summary>
	/// Re build this instance. Configure everything
	/// </summary>
	public void ReBuild(List<ToolConfigStaticCustomer> toolConfigList)	{
		if (!_initialized)
			Initialize ();		

		// Only warns; the loops still index _actionObjectList by position, which assumes no tool
		// object was skipped as misconfigured.
		if(toolConfigList == null || toolConfigList.Count < toolObList.Count)	{
			
			Debug.LogWarning( string.Format("[AOPageSetup.ReBuild] mismatch parameters"));		}
		
		//show eh number of configurations
		int i = 0;
		for(i = 0; i < toolConfigList.Count; ++i){
			_actionObjectList[i].gameObject.SetActive (true);
			_actionObjectList[i].data = toolConfigList[i];
			_actionObjectList[i].actionObjectType = toolConfigList[i].aoType;
			
			_imageList[i].overrideSprite = toolConfigList[i].sprite;
			_imageList[i].material = toolConfigList[i].material;
		}
		
		//hide the rest
		for(; i < toolObList.Count; ++i){
			_actionObjectList[i].gameObject.SetActive (false);			
		}
	}

	/// <summary>
	/// Resets the on drag action objects. Made in the reset of the Action zone
	/// </summary>
	public void ResetOnDragActionObjects(){
		for(int i = 0; i<_actionObjectList.Count; ++i){
			// Every listed action object is cast to ActionObjectDrag.
			if(((ActionObjectDrag)_actionObjectList[i]).dragging)
				_actionObjectList[i].ResetActionObject();
		}
	}
} 
