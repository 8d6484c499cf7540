using UnityEngine;

/// <summary>
/// Drives the KnitTextureBase on the same object: Initialize starts a knit of the pattern, tinted
/// like the fabric material, and shows the knitted texture on the object's SpriteRenderer.
/// </summary>
public class KnitControllerBase : MonoBehaviour {

	protected KnitTextureBase knit;
	/// <summary>
	/// The tint of the current fabric; null when the knit is not tinted.
	/// </summary>
	protected ColorValues fabricColorValues;

	private SpriteRenderer spriteRenderer;
	private Sprite knitSprite;
	private Vector3 initialScale;

	protected virtual void Awake() {
		knit = GetComponent<KnitTextureBase>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		initialScale = transform.localScale;
	}

	protected virtual void OnDestroy() {
		if (knitSprite != null) {
			Destroy(knitSprite);
		}
	}

	/// <summary>
	/// The scale factors multiply the object's scale as it was on Awake. A material without the
	/// fabric's colour values leaves the pattern untinted.
	/// </summary>
	public virtual void Initialize(Texture2D texture, Material material, float scaleFactorX, float scaleFactorY) {
		knit.Initialize(texture, IsFabricMaterial(material));
		fabricColorValues = null;
		SetFabricMaterial(material);
		transform.localScale = new Vector3(initialScale.x * scaleFactorX, initialScale.y * scaleFactorY, initialScale.z);
		if (spriteRenderer != null) {
			if (knitSprite != null) {
				Destroy(knitSprite);
			}
			Texture2D destination = knit.destinationTexture;
			knitSprite = Sprite.Create(destination, new Rect(0f, 0f, destination.width, destination.height), new Vector2(0.5f, 0.5f));
			spriteRenderer.sprite = knitSprite;
		}
	}

	/// <summary>
	/// The blocks knitted from now on take the tint of this fabric; those already knitted keep
	/// theirs.
	/// </summary>
	public void SetFabricMaterial(Material material) {
		if (!IsFabricMaterial(material)) {
			return;
		}
		ColorValues values = new ColorValues();
		values.backColor = material.GetColor("_BackColor");
		values.hslColor = material.GetColor("_HSL");
		values.contrast = material.GetFloat("_Contrast");
		fabricColorValues = values;
		knit.colorizeBlock = true;
		knit.SetBlockColorValues(values);
	}

	public bool IsKnitFinished() {
		return knit.end;
	}

	// The fabric materials carry the properties ColorConfiguration.SetIntoMaterial writes.
	private static bool IsFabricMaterial(Material material) {
		return material != null && material.HasProperty("_HSL") && material.HasProperty("_Contrast");
	}
}
