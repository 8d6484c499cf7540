using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attached to the ScrollRect holding the children game objects you want to recycle. The children
/// stand in a row along the scroll axis, _minPivot at the start (left, or top) and _maxPivot at the
/// end. When the content moves so far that one end hangs out of the view by more than an element
/// while the other end runs short, the element at the far end is moved to the other end
/// (SwapMinMax / SwapMaxMin), so a few elements scroll endlessly. Subclasses refill the moved slot.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class InfiniteScrollBase : MonoBehaviour
{
	protected List<RectTransform> _rectTransformList;
	protected int _minPivot;
	protected int _maxPivot;
	protected bool _initialized;
	// Check if ScrollRect is horizontal
	protected bool horizontal;

	private ScrollRect _scrollRect;
	private RectTransform _viewRectTransform;
	private float _spacing;

	protected virtual void Start()
	{
		Initialize();
	}

	/// <summary>
	/// Gathers the content's children in row order and listens to the scroll. It may run again
	/// (subclasses call it until they are set up), so it starts over each time.
	/// </summary>
	protected virtual void Initialize()
	{
		_scrollRect = GetComponent<ScrollRect>();
		_viewRectTransform = transform as RectTransform;
		horizontal = _scrollRect.horizontal;

		_rectTransformList = new List<RectTransform>();
		RectTransform content = _scrollRect.content;
		if (content != null)
		{
			for (int i = 0; i < content.childCount; i++)
			{
				RectTransform child = content.GetChild(i) as RectTransform;
				if (child != null)
				{
					_rectTransformList.Add(child);
				}
			}
		}
		// Row order: the start of the row first.
		_rectTransformList.Sort((a, b) => AxisOf(a.localPosition).CompareTo(AxisOf(b.localPosition)));

		_minPivot = 0;
		_maxPivot = _rectTransformList.Count - 1;
		_spacing = 0f;
		if (_rectTransformList.Count > 1)
		{
			_spacing = AxisOf(_rectTransformList[1].localPosition) - AxisOf(_rectTransformList[0].localPosition)
				- HalfSize(_rectTransformList[0]) - HalfSize(_rectTransformList[1]);
		}

		// The recycled children make the content's own bounds meaningless.
		_scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		_scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
		_scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
	}

	protected virtual void OnDestroy()
	{
		if (_scrollRect != null)
		{
			_scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
		}
		if (_rectTransformList != null)
		{
			_rectTransformList.Clear();
		}
	}

	/// <summary>
	/// The element at _maxPivot moves in front of the one at _minPivot and becomes the min.
	/// </summary>
	protected virtual void SwapMaxMin()
	{
		RectTransform moved = _rectTransformList[_maxPivot];
		RectTransform first = _rectTransformList[_minPivot];
		SetAxis(moved, AxisOf(first.localPosition) - HalfSize(first) - _spacing - HalfSize(moved));
		_minPivot = _maxPivot;
		_maxPivot = _maxPivot - 1 < 0 ? _rectTransformList.Count - 1 : _maxPivot - 1;
	}

	/// <summary>
	/// The element at _minPivot moves behind the one at _maxPivot and becomes the max.
	/// </summary>
	protected virtual void SwapMinMax()
	{
		RectTransform moved = _rectTransformList[_minPivot];
		RectTransform last = _rectTransformList[_maxPivot];
		SetAxis(moved, AxisOf(last.localPosition) + HalfSize(last) + _spacing + HalfSize(moved));
		_maxPivot = _minPivot;
		_minPivot = _minPivot + 1 >= _rectTransformList.Count ? 0 : _minPivot + 1;
	}

	/// <summary>
	/// Lays the elements out again from the min one, in pivot order, with their current sizes.
	/// </summary>
	protected void RepositionScrollElements()
	{
		int count = _rectTransformList.Count;
		if (count == 0)
		{
			return;
		}
		RectTransform previous = _rectTransformList[_minPivot];
		for (int n = 1; n < count; n++)
		{
			RectTransform current = _rectTransformList[(_minPivot + n) % count];
			SetAxis(current, AxisOf(previous.localPosition) + HalfSize(previous) + _spacing + HalfSize(current));
			previous = current;
		}
	}

	private void OnScrollValueChanged(Vector2 normalizedPosition)
	{
		UpdateScroll();
	}

	/// <summary>
	/// Swaps while it evens out how far the row hangs out of the view on each side; an element
	/// moves only once it is wholly out of the view.
	/// </summary>
	protected void UpdateScroll()
	{
		int count = _rectTransformList != null ? _rectTransformList.Count : 0;
		if (count < 2 || _viewRectTransform == null)
		{
			return;
		}
		Rect view = _viewRectTransform.rect;
		float viewLow = horizontal ? view.xMin : -view.yMax;
		float viewHigh = horizontal ? view.xMax : -view.yMin;

		for (int n = 0; n < count; n++)
		{
			RectTransform min = _rectTransformList[_minPivot];
			RectTransform max = _rectTransformList[_maxPivot];
			float minCenter = ViewAxis(min);
			float maxCenter = ViewAxis(max);
			float hangLow = viewLow - (minCenter - HalfSize(min));
			float hangHigh = (maxCenter + HalfSize(max)) - viewHigh;

			if (minCenter + HalfSize(min) < viewLow && hangLow - hangHigh > 2f * HalfSize(min) + _spacing)
			{
				SwapMinMax();
			}
			else if (maxCenter - HalfSize(max) > viewHigh && hangHigh - hangLow > 2f * HalfSize(max) + _spacing)
			{
				SwapMaxMin();
			}
			else
			{
				return;
			}
		}
	}

	// Distance along the row: x when horizontal, downwards y when vertical.
	private float AxisOf(Vector3 position)
	{
		return horizontal ? position.x : -position.y;
	}

	private float ViewAxis(RectTransform element)
	{
		return AxisOf(_viewRectTransform.InverseTransformPoint(element.position));
	}

	private float HalfSize(RectTransform element)
	{
		return 0.5f * (horizontal ? element.rect.width : element.rect.height);
	}

	private void SetAxis(RectTransform element, float axis)
	{
		Vector3 p = element.localPosition;
		element.localPosition = horizontal ? new Vector3(axis, p.y, p.z) : new Vector3(p.x, -axis, p.z);
	}
}
