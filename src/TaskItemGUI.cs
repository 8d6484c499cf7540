/*
 * Draws one task item as a row of item images joined by plus symbols, with a check image shown
 * once the item is done. SetTaskItem stores the item and can redraw at once. ReDraw checks the
 * inspector setup against the item's count before touching any image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItemGUI : MonoBehaviour
{
    [RedNullAttribute] public Image checkImage;
    public Image[] taskItems;
    public Image[] plusSymbols;

    TaskItem _taskItem = null;

    public TaskItemGUI(){}
    
    public void SetTaskItem( TaskItem t, bool redraw = false )
    {
        _taskItem = t;
        if (redraw)
        {
            ReDraw();
        }
    }

    /// <summary>
    /// Returns true when the configuration is usable; n items need n
    /// images and n-1 plus symbols.
    /// </summary>
    protected bool CheckEditorConfig( TaskItem _t )
    {
        // Every check runs even after one fails, so all setup problems are logged together.
        bool _valid = true;

        if( checkImage == null )
        {
            Debug.LogWarning( string.Format( "" + 
                "[TaskItemGUI] {0} checkImage == NULL", gameObject.name ) );
            _valid = false;
        }

        if ( ( taskItems == null) || (taskItems.Length < _t.data.items.Count) )
        {
            Debug.LogWarning( string.Format( "" +
                "[TaskItemGUI] {0} taskItems wrong configured ", gameObject.name ) );
            _valid = false;
        }
        if ( ( plusSymbols == null) || ( plusSymbols.Length < _t.data.items.Count-1 ) )
        {
            Debug.LogWarning( string.Format( "" +
                "[TaskItemGUI] {0} pluSymbols wrong configured" , gameObject.name) );
            _valid = false;
        }

        return _valid;
    }

    public void ReDraw()
    {        
        // Nothing is drawn until SetTaskItem has supplied an item.
        if ( _taskItem == null )
        {
            Debug.LogWarning( string.Format( "" + 
                "[TaskItemGUI] {0} _taskItem == NULL", gameObject.name ) );
            return;
        }
        
        if ( CheckEditorConfig( _taskItem ) )
        {
            checkImage.enabled = _taskItem.isDone;
            int i = 0;
            // The first n images get each config item's sprite and material, and a plus symbol is
            // shown before every image except the first. Example: with 2 items and 4 images,
            // images 0 and 1 and plus 0 are shown.
            for( ; i < _taskItem.data.items.Count; ++i )
            {
                taskItems[i].enabled = true;
                taskItems[i].overrideSprite = _taskItem.data.items[ i ].sprite;
                taskItems[ i ].material = _taskItem.data.items[ i ].material;
                if( i > 0 )
                {
                    plusSymbols[ i - 1 ].enabled = true;
                }
                
            }

            // The remaining images, and the plus before each, are hidden and cleared; in the
            // example, images 2 and 3 and pluses 1 and 2. This loop reads plusSymbols up to index
            // taskItems.Length - 2.
            for (  ; i < taskItems.Length; ++i )
            {
                taskItems[ i ].enabled = false;
                taskItems[ i ].overrideSprite = null;
                taskItems[i].material = null;
                if ( i > 0 )
                {
                    plusSymbols[ i - 1 ].enabled = false;
                }
            }
        }
    }

    protected virtual void OnDestroy()
    {
        _taskItem = null;
    }
}
