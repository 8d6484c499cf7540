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
        // The new sprite keeps the old sprite's rect and a centred pivot.
        spriteRenderer.sprite = Sprite.Create(result, spriteRenderer.sprite.rect, new Vector2(0.5f, 0.5f));

        return result;
    }
}
