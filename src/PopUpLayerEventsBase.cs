/*
 * Base for pop-up layers that receives every EventSystems callback and forwards each one to a
 * protected virtual hook only while the layer's own interactive flag is set, so subclasses
 * override the hooks instead of the interface methods. The gate reads interactive alone, not the
 * manager's allLayersInactive flag; that flag reaches the UI only through UpdateLayer, which
 * writes the combined isInteractive into the CanvasGroup's interactable property. The group and
 * canvas fields are filled by PopUpLayer.OnEnable, and manager is assigned by PopUpsManager when
 * it instantiates the layer, so UpdateLayer and isInteractive need both set before use.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using com.CYNORIX.GameManagerFramework.Base;

public class PopUpLayerEventsBase : CustomBase,
	IScrollHandler,
	IInitializePotentialDragHandler,
	IBeginDragHandler,
	IDragHandler,
	IEndDragHandler,
	ICancelHandler,
	IDeselectHandler,
	IDropHandler,
	IMoveHandler,
	IPointerClickHandler,
	IPointerDownHandler,
	IPointerEnterHandler,
	IPointerExitHandler,
	IPointerUpHandler,
	ISelectHandler,
	ISubmitHandler,
	IUpdateSelectedHandler
{
	/// <summary>
	/// Filled in by PopUpLayer.OnEnable from components on the same GameObject; UpdateLayer and the
	/// button toggles write to it.
	/// </summary>
	protected CanvasGroup group;
	protected Canvas canvas;

	/// <summary>
	/// Set by PopUpsManager.OpenNew right after instantiation; isInteractive dereferences it.
	/// </summary>
	public PopUpsManager manager;
	/// <summary>
	/// The layer's own input switch, set by DeactivateButtons and ActivateButtons; it alone decides
	/// whether events reach the hooks below.
	/// </summary>
	public bool interactive = true;

	public bool isInteractive
	{ 
		get 
		{
			// Both conditions must hold: with interactive true but the manager's allLayersInactive
			// true, the result is false, which is how an exclusive group in another manager
			// silences this one.
			return !manager.allLayersInactive && interactive;
		}
	}

	#region IBeginDragHandler implementation
	public void OnBeginDrag (PointerEventData eventData)
	{
		// Every handler below follows this same pattern: check interactive, then call the matching
		// overridable hook.
		if(interactive)
		{
			BeginDragHandler(eventData);
		}
	}
	protected virtual void BeginDragHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IEndDragHandler implementation
	public void OnEndDrag (PointerEventData eventData)
	{
		if(interactive)
		{
			EndDragHandler(eventData);
		}
	}
	protected virtual void EndDragHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IDragHandler implementation
	public void OnDrag (PointerEventData eventData)
	{
		if(interactive)
		{
			DragHandler(eventData);
		}
	}
	protected virtual void DragHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region ICancelHandler implementation
	public void OnCancel (BaseEventData eventData){
		if(interactive)
		{
			CancelHandler(eventData);
		}
	}
	protected virtual void CancelHandler(BaseEventData eventData)
	{
	}
	#endregion
	#region IDeselectHandler implementation
	public void OnDeselect (BaseEventData eventData){
		if(interactive)
		{
			DeselectHandler(eventData);
		}
	}
	protected virtual void DeselectHandler(BaseEventData eventData)
	{
	}
	#endregion
	#region IDropHandler implementation
	public void OnDrop (PointerEventData eventData){
		if(interactive)
		{
			DropHandler(eventData);
		}
	}
	protected virtual void DropHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IInitializePotentialDragHandler implementation
	public void OnInitializePotentialDrag (PointerEventData eventData){
		if(interactive)
		{
			InitializePotentialDragHandler(eventData);
		}
	}
	protected virtual void InitializePotentialDragHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IMoveHandler implementation
	public void OnMove (AxisEventData eventData){
		if(interactive)
		{
			MoveHandler(eventData);
		}
	}
	protected virtual void MoveHandler(AxisEventData eventData)
	{
	}
	#endregion
	#region IPointerClickHandler implementation
	public void OnPointerClick (PointerEventData eventData){
		if(interactive)
		{
			PointerClickHandler(eventData);
		}
	}
	protected virtual void PointerClickHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IPointerDownHandler implementation
	public void OnPointerDown (PointerEventData eventData){
		if(interactive)
		{
			PointerDownHandler(eventData);
		}
	}
	protected virtual void PointerDownHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IPointerEnterHandler implementation
	public void OnPointerEnter (PointerEventData eventData){
		if(interactive)
		{
			PointerEnterHandler(eventData);
		}
	}
	protected virtual void PointerEnterHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IPointerExitHandler implementation
	public void OnPointerExit (PointerEventData eventData){
		if(interactive)
		{
			PointerExitHandler(eventData);
		}
	}
	protected virtual void PointerExitHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IPointerUpHandler implementation
	public void OnPointerUp (PointerEventData eventData){
		if(interactive)
		{
			PointerUpHandler(eventData);
		}
	}
	protected virtual void PointerUpHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region IScrollHandler implementation
	public void OnScroll (PointerEventData eventData){
		if(interactive)
		{
			ScrollHandler(eventData);
		}
	}
	protected virtual void ScrollHandler(PointerEventData eventData)
	{
	}
	#endregion
	#region ISelectHandler implementation
	public void OnSelect (BaseEventData eventData){
		if(interactive)
		{
			SelectHandler(eventData);
		}
	}
	protected virtual void SelectHandler(BaseEventData eventData)
	{
	}
	#endregion
	#region ISubmitHandler implementation
	public void OnSubmit (BaseEventData eventData){
		if(interactive)
		{
			SubmitHandler(eventData);
		}
	}
	protected virtual void SubmitHandler(BaseEventData eventData)
	{
	}
	#endregion
	#region IUpdateSelectedHandler implementation
	public void OnUpdateSelected (BaseEventData eventData){
		if(interactive)
		{
			UpdateSelectedHandler(eventData);
		}
	}
	protected virtual void UpdateSelectedHandler(BaseEventData eventData)
	{
	}
	#endregion

	public void UpdateLayer()
	{
		// Only interactable is recomputed here; blocksRaycasts keeps whatever DeactivateButtons or
		// ActivateButtons last set.
		group.interactable = isInteractive;
	}
}
