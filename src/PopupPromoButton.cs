/*
 * Shows the in-game promo pop-up image and opens its URL when pressed. The texture cached in
 * HomeCollectionManager is reused when the chosen promo has not changed; otherwise it is
 * downloaded with the current images version.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine.UI;

public class PopupPromoButton : MonoBehaviour {

	public delegate void OnImageLoad();
	public event OnImageLoad OnImageLoaded;

	public string url;
	public bool imageDowloaded;
	public Image buttonImage;


	private Rect _rect;
	private Vector2 _pivot;
	
	public void LoadButtonImage(string imageUrl)
	{
		if (SingletonGameObject<HomeCollectionManager>.Instance.ShouldRefreshIngamePromoTextures()) {
			Texture2DLoaderManager.Instance.GetTexture(imageUrl, SingletonGameObject<HomeCollectionManager>.Instance.GetImagesVersion(), ImageLoadedCallback);
		} else {
			ImageLoadedCallback(false, SingletonGameObject<HomeCollectionManager>.Instance.GetIngamePopupTexture());
		}
	}

	public void ButtonPushed()
	{
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// On success, stores the texture back in the manager's cache, builds a full-size centred
	/// sprite and raises OnImageLoaded; on error the image is left as it is and no event fires.
	/// </summary>
	public void ImageLoadedCallback(bool error, Texture2D texture)
	{
		if (!error)
		{
			SingletonGameObject<HomeCollectionManager>.Instance.SetIngamePopupTexture(texture);
			_rect = new Rect(0f, 0f, (float) texture.width, (float) texture.height);
			_pivot =  new Vector2(0.5f, 0.5f);
			buttonImage.sprite = Sprite.Create(texture, _rect, _pivot);
			imageDowloaded = true;

			//if evento ready, avisar..
			SendOnImageLoaded();
		}
	}

	public void SendOnImageLoaded()
	{
		if (OnImageLoaded != null)
		{
			OnImageLoaded();
		}
	}
}
