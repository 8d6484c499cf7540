using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class CombineSprites : CombineTextures
{
    private SpriteRenderer spriteRenderer;

    protected override void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        base.Start();
    }

    public override Texture2D Combine()
    {
        Texture2D result = base.Combine();
        // Only the first combine makes a sprite (the old sprite's rect, a centred pivot); later
        // combines rewrite the same texture, so that sprite is kept.
        if (spriteRenderer.sprite.texture != result)
            spriteRenderer.sprite = Sprite.Create(result, spriteRenderer.sprite.rect, new Vector2(0.5f, 0.5f));

        return result;
    }
}
