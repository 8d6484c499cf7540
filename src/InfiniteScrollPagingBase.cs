using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The paged variant of InfiniteScrollBase: each child is a page. The pages recycle the same way,
/// and when a drag ends the content settles with the page nearest the view's centre centred.
/// </summary>
public class InfiniteScrollPagingBase : InfiniteScrollBase, IEndDragHandler
{
	protected List<RectTransform> _childRectTransformList
	{
		get { return _rectTransformList; }
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (_rectTransformList == null || _rectTransformList.Count == 0)
		{
			return;
		}
		RectTransform view = transform as RectTransform;
		RectTransform content = GetComponent<UnityEngine.UI.ScrollRect>().content;
		Vector3 nearest = Vector3.zero;
		float nearestDistance = Mathf.Infinity;
		for (int i = 0; i < _rectTransformList.Count; i++)
		{
			Vector3 p = view.InverseTransformPoint(_rectTransformList[i].position);
			float distance = horizontal ? Mathf.Abs(p.x) : Mathf.Abs(p.y);
			if (distance < nearestDistance)
			{
				nearestDistance = distance;
				nearest = p;
			}
		}
		Vector2 position = content.anchoredPosition;
		content.anchoredPosition = horizontal ? new Vector2(position.x - nearest.x, position.y) : new Vector2(position.x, position.y - nearest.y);
		UpdateScroll();
	}
}
