/*
 * One element of a scrolled tool list. Setup copies a tool configuration's sprite, material and
 * action type onto the element, and SetSelected toggles its highlight image. Because the selection
 * flag is kept in a field, a later Setup reapplies it to the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfScrollToolSwapElement : MonoBehaviour 
{
	[RedNull]
	public Image iconImage;
	public Image selectionImage;
	[RedNull]
	public ActionObject actionObject;

	bool isSelected;

	public void Setup( ToolConfigStatic toolConfig )
	{
		if( toolConfig == null )
		{
			Debug.LogWarning( string.Format("[InfScrollToolSwapElement] toolConfig == NULL" ));
			return;
		}
		
		if( iconImage != null )
		{
			iconImage.overrideSprite = toolConfig.sprite;
			iconImage.material = toolConfig.material;
		}

		if( selectionImage != null )
		{
			selectionImage.enabled = this.isSelected;
		}
		
		if( actionObject != null )
		{
			actionObject.data = toolConfig;
			actionObject.actionObjectType = toolConfig.aoType;

		}
	}

	public void SetSelected( bool selected )
	{
		this.isSelected = selected;
		
		if( this.selectionImage != null )
		{
			this.selectionImage.enabled = this.isSelected;
		}
	}
}
