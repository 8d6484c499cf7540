using UnityEngine;

/// <summary>
/// Shows a texture on this object: as a sprite of the whole texture on its SpriteRenderer, or else as
/// the main texture of its renderer's material.
/// </summary>
public class TextureSetter : MonoBehaviour {

	// The sprite made for the last texture, destroyed when the next one replaces it.
	Sprite createdSprite;

	void OnDestroy() {
		if (createdSprite != null) {
			Destroy(createdSprite);
		}
	}

	public void ChangeTexture(Texture2D texture) {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			if (createdSprite != null) {
				Destroy(createdSprite);
				createdSprite = null;
			}
			if (texture != null) {
				createdSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			spriteRenderer.sprite = createdSprite;
			return;
		}
		Renderer textureRenderer = GetComponent<Renderer>();
		if (textureRenderer != null && textureRenderer.material != null) {
			textureRenderer.material.mainTexture = texture;
		}
	}
}
