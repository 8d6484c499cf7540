/*
 * View for the special promo pop-up button. It shows a texture handed to it by its caller; when
 * pressed, it logs the click and tries to launch the promoted Android app by package name, falling
 * back to its URL.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine.UI;

/*
 VIEW COMPONENT
 */
public class SpecialPromoButton : MonoBehaviour {

	public delegate void OnImageLoad();
	public event OnImageLoad OnImageLoaded;

	public string url;
	public string scheme;
	public bool imageDowloaded;
	public Image buttonImage;
	
	private Rect _rect;
	private Vector2 _pivot;

	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
	[DllImport("__Internal")]
	private static extern void UtilIOSPlugin_OpenAppWithUrlScheme(string closedMethod, string urlScheme);

	/// <summary>
	/// Builds a centred sprite covering the whole texture and raises OnImageLoaded; the texture
	/// must not be null.
	/// </summary>
	public void LoadButtonImage(Texture2D texture)
	{
		_rect = new Rect(0f, 0f, (float) texture.width, (float) texture.height);
		_pivot =  new Vector2(0.5f, 0.5f);
		buttonImage.sprite = Sprite.Create(texture, _rect, _pivot);
		imageDowloaded = true;
		
		//if evento ready, avisar..
		SendOnImageLoaded();
	}
	
	/// <summary>
	/// The URL opens only when no launch intent exists for the scheme; if an intent is found but
	/// startActivity throws, the exception is only logged.
	/// </summary>
	public void ButtonPushed()
	{
		AnalyticsManager.GetInstance().TrackNavigationSpecialPopUp(AnalyticsSpecialPopUpAction.CLICK, SingletonGameObject<HomeCollectionManager>.Instance.AppIdForScheme(scheme));
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject objIntent = null;
		try{
			objIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", scheme);      
			jo.Call("startActivity", objIntent);
		}catch(System.Exception e){
			Debug.Log("Error, Adroid app not installed " + e.Message);
		}

		if (objIntent == null)  
		{
			Application.OpenURL(url);
		}
	}

	/// <summary>
	/// Parses the response as a bool and opens the URL only when the app could not be opened.
	/// </summary>
	public void OpenAppWithUrlSchemeCallback(string response)
	{
		bool openedLocalApp = bool.Parse(response);
		if (!openedLocalApp) 
		{
			Application.OpenURL(url);
		}
		return;
	}
	
	public void SendOnImageLoaded()
	{
		if (OnImageLoaded != null)
		{
			OnImageLoaded();
		}
	}
}
