/*
 * Gives layers of a ScrollRect a parallax effect. Whenever the scroll value changes, each listed
 * RectTransform is shifted against the scroll velocity on the enabled axes, scaled by one minus
 * its velocityMultiplier. The listener follows the component's enable, disable and destroy events,
 * and each pass is timed under "Parallax".
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using com.RALVETO.Debug;




/// <summary>
/// A layer and its multiplier; the layer's extra shift is proportional to one minus the multiplier.
/// </summary>
[System.Serializable]
public class ScrollRectParallaxElement{
	public RectTransform rectTransform;
	public float velocityMultiplier;
}

public class ScrollRectParallaxManager : MonoBehaviour {

	public ScrollRect scrollRect;
	public bool horizontal;
	public bool vertical;
	[SerializeField]
	public List<ScrollRectParallaxElement> scrollElements;
			
	// Use this for initialization
	void Start () {

		if(scrollRect == null)
		{
			scrollRect = GetComponent<ScrollRect>();
		}
		
		if(scrollRect == null)
		{
			Debug.LogWarning("[ScrollRectParallaxManager] ScrollRect neccesary!!");
			enabled = false;
			return;
		}
		
		// Removing first keeps a single registration when OnEnable, which runs before Start, has
		// already added the listener.
		scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
		scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
	
	}
	
	private void OnScrollValueChanged (Vector2 scrollValue) {
		
		TimeElapsedLog.Start("Parallax");
		
		for ( int index = 0; index < scrollElements.Count; index++)
		{
            Vector2 anchoredPosition = new Vector2( scrollElements[index].rectTransform.anchoredPosition.x, scrollElements[index].rectTransform.anchoredPosition.y );

			if(horizontal)
			{
				// For example, velocity.x 200, multiplier 0.25 and a 0.02 s frame move the element
				// by -3, while multiplier 1 adds no shift.
				anchoredPosition.x += (-1) * scrollRect.velocity.x * (1 - scrollElements[index].velocityMultiplier) * Time.deltaTime;
			}
			
			if(vertical)
			{
				anchoredPosition.y +=  (-1) *  scrollRect.velocity.y * (1 - scrollElements[index].velocityMultiplier) * Time.deltaTime;
			}
			
			scrollElements[index].rectTransform.anchoredPosition = anchoredPosition;
		}
		
		TimeElapsedLog.End("Parallax");
	}

	void OnEnable()
	{
		if(scrollRect != null)
		{
			scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
		}
	}
	
	void OnDisable()
	{
		if(scrollRect != null)
		{
			scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
		}
	}

	void OnDestroy()
	{
		if(scrollRect != null)
		{
			scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
		}
	}
}
