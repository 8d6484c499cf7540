/*
 * Gives the recycled elements of an infinite scroll a cycling run of sprites. Initialize finds an
 * Image on each element and fills them in order from spriteList. Each time the base scroll moves
 * an element from one end of the row to the other, both sprite pivots step one place around the
 * list, and only the moved element's sprite changes. ReBuild refills every element starting from
 * the first sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InfiniteScrollImageSwap : InfiniteScrollBase 
{

	public List<Sprite> spriteList;

	protected List<Image> _imageList;

	/// <summary>
	/// Index into spriteList of the sprite on the row's first element; _spriteMaxPivot is the
	/// sprite on its last element.
	/// </summary>
	protected int _spriteMinPivot = 0;
	protected int _spriteMaxPivot = 0;

	protected override void Initialize ()
	{
		base.Initialize ();

		_spriteMinPivot = 0;
		_spriteMaxPivot = 0;

		_imageList = new List<Image>();

		for( int i = 0; i < _rectTransformList.Count; i ++ )
		{
			Image image = _rectTransformList[i].GetComponent<Image>();

			if( image != null )
			{
				_imageList.Add( image );
			}
		}

		if( _imageList.Count != _rectTransformList.Count )
		{
			Debug.LogWarning( "[InfiniteScrollImageSwap] Did you forgot any Image in any Scroll element??" );
			// The swaps index _imageList with the row's pivots, so an element without an Image leaves the row.
			_rectTransformList.RemoveAll( element => element.GetComponent<Image>() == null );
			// The max pivot is reset to the last remaining element; for example, 4 elements with
			// one lacking an Image leaves it at 2.
			_maxPivot = _rectTransformList.Count - 1;
		}


		if( spriteList == null )
		{
			Debug.LogWarning( "[InfiniteScrollImageSwap] spriteList is NULL" );
			return;
		}

		if( spriteList.Count < _rectTransformList.Count )
		{
			Debug.LogWarning( "[InfiniteScrollImageSwap] spriteList has less Images than RectTransform in Scroll" );
			return;
		}

		for( int i = 0; i < _imageList.Count; i ++ )
		{
			_imageList[i].overrideSprite = spriteList[ _spriteMaxPivot ];
			_spriteMaxPivot ++;
		}

		// The loop leaves the pivot one past the last sprite used, so this step points it back at
		// that sprite; 4 images give 3.
		_spriteMaxPivot --;
	}

	public virtual void ReBuild()
	{
		if( spriteList == null )
		{
			Debug.LogWarning( "[InfiniteScrollImageSwap] spriteList is NULL" );
			return;
		}
		
		if( spriteList.Count < _imageList.Count )
		{
			Debug.LogWarning( "[InfiniteScrollImageSwap] spriteList has less Sprites than Images in Scroll" );
			return;
		}
		
		_spriteMinPivot = 0;
		_spriteMaxPivot = 0;
		for( int i = 0; i < _rectTransformList.Count; i ++ )
		{
			// The i-th element of the row from the min one, which the scroll may have moved off 0.
			_imageList[ ( _minPivot + i ) % _imageList.Count ].overrideSprite = spriteList[ _spriteMaxPivot ];
			_spriteMaxPivot ++;
		}
		_spriteMaxPivot --;
	}

	protected virtual void _ReBuild()
	{
		
	}

	protected override void SwapMaxMin ()
	{
		base.SwapMaxMin ();

		_spriteMaxPivot --;
		if( _spriteMaxPivot < 0)
		{
			// Wraps backwards around the list; with 6 sprites, stepping back from 0 gives 5.
			_spriteMaxPivot = spriteList.Count - 1;
		}

		_spriteMinPivot --;
		if( _spriteMinPivot < 0)
		{
			_spriteMinPivot = spriteList.Count - 1;
		}
		
		// Only the element at _minPivot, as left by the base swap, gets a new sprite.
		_imageList[ _minPivot ].overrideSprite = spriteList[ _spriteMinPivot ];
	}

	protected override void SwapMinMax ()
	{
		base.SwapMinMax ();

		_spriteMaxPivot ++;
		if( _spriteMaxPivot >= spriteList.Count )
		{
			// Wraps forwards; with 6 sprites, stepping past 5 gives 0.
			_spriteMaxPivot = 0;
		}

		_spriteMinPivot ++;
		if( _spriteMinPivot >= spriteList.Count )
		{
			_spriteMinPivot = 0;
		}
		
		_imageList[ _maxPivot ].overrideSprite = spriteList[ _spriteMaxPivot ];
	}
}
