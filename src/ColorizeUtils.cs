using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes tinted material instances for threads and tool icons from a fabric's material. Every
/// material returned is new and the caller destroys it.
/// </summary>
public static class ColorizeUtils
{
	/// <summary>
	/// A copy of the fabric's material: its tool config's material, else the one on its Image or
	/// Renderer. Null when there is none.
	/// </summary>
	public static Material GetMaterialFromActionObject(ActionObject actionObject)
	{
		if (actionObject == null)
		{
			return null;
		}
		Material source = null;
		ToolConfigStatic config = actionObject.data as ToolConfigStatic;
		if (config != null)
		{
			source = config.material;
		}
		if (source == null)
		{
			source = GetMaterial(actionObject.gameObject);
		}
		return source != null ? new Material(source) : null;
	}

	public static Material ColorizeActionObject(ActionObject actionObject, Material material)
	{
		if (actionObject == null)
		{
			return null;
		}
		return ColorizeGameObject(actionObject.gameObject, material);
	}

	/// <summary>
	/// Puts on the object's Image or Renderer a copy of material (the tint, pattern and contrast)
	/// that keeps the object's own main texture. Returns the copy, or null when nothing was done.
	/// </summary>
	public static Material ColorizeGameObject(GameObject gameObject, Material material)
	{
		if (gameObject == null || material == null)
		{
			return null;
		}
		Image image = gameObject.GetComponent<Image>();
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (image == null && renderer == null)
		{
			return null;
		}
		Material current = image != null ? image.material : renderer.sharedMaterial;
		Material newMaterial = new Material(material);
		if (current != null && current.mainTexture != null)
		{
			newMaterial.mainTexture = current.mainTexture;
		}
		if (image != null)
		{
			image.material = newMaterial;
		}
		else
		{
			renderer.material = newMaterial;
		}
		return newMaterial;
	}

	private static Material GetMaterial(GameObject gameObject)
	{
		Image image = gameObject.GetComponent<Image>();
		if (image != null)
		{
			return image.material;
		}
		Renderer renderer = gameObject.GetComponent<Renderer>();
		return renderer != null ? renderer.sharedMaterial : null;
	}
}
