/*
 * Resizes a RectTransform to a reference resolution that matches the camera's aspect ratio, then
 * scales it so its height fills the camera's orthographic view. Both methods return early when
 * there is no RectTransform or camera.
 */
using UnityEngine;

public class WorldScaler : MonoBehaviour 
{
	private const float logBase = 2;
	public Vector2 referenceResolution = new Vector2(800,600);
	private float scaleFactor;
	public Camera camera;

	/// <summary>
	/// Blend weight for Mathf.Lerp: 0 keeps the reference width, 1 keeps the reference height.
	/// </summary>
	public float matchWidthOfHeight;

	public void CalculateScaleFactor()
	{
		int horizontalAspectRatio = 1138;
		int verticalAspectRatio = 640;
		RectTransform rectTransform = GetComponent<RectTransform>();

		if(rectTransform == null)
		{
			return;
		}

		if(camera == null)
		{
			return;
		}
		
		float actualHeight = ((float)verticalAspectRatio * referenceResolution.x) / (float)horizontalAspectRatio;
		float actualWidth = ((float)horizontalAspectRatio * referenceResolution.y) / (float)verticalAspectRatio;
		
		float resultX = Mathf.Lerp (referenceResolution.x, actualWidth, this.matchWidthOfHeight);
		float resultY = Mathf.Lerp (actualHeight, referenceResolution.y, this.matchWidthOfHeight);
	}
	
	public void ScaleWorld()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		
		if(rectTransform == null)
		{
			return;
		}
		
		if(camera == null)
		{
			return;
		}
		
		float width = (float)camera.pixelWidth;
		float height = (float)camera.pixelHeight;
		
		// With a 1600x900 camera and an 800x600 reference, actualHeight = 900*800/1600 = 450 and
		// actualWidth = 1600*600/900 ≈ 1066.7.
		float actualHeight = (height * referenceResolution.x) / width;
		float actualWidth = (width * referenceResolution.y) / height;
		
		float resultX = Mathf.Lerp (referenceResolution.x, actualWidth, this.matchWidthOfHeight);
		// At weight 0 the result is (800, 450); at weight 1 it is (1066.7, 600). Values in between
		// blend both axes.
		float resultY = Mathf.Lerp (actualHeight, referenceResolution.y, this.matchWidthOfHeight);


		rectTransform.sizeDelta = new Vector2(resultX,resultY);
		
		// Maps the rect's height onto the camera's visible height: an orthographic size of 5 with
		// resultY 600 gives a scale of 10/600 ≈ 0.0167.
		float ratio = camera.orthographicSize * 2 / resultY;
		rectTransform.localScale = new Vector3(ratio,ratio,ratio);
		
	}
}
