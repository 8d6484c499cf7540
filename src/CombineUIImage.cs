using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class CombineUIImage : CombineTextures
{
    private UnityEngine.UI.Image image;

    protected override void Start()
    {
        image = gameObject.GetComponent<UnityEngine.UI.Image>();
        base.Start();
    }

    //Overrides for combine
    public override Texture2D Combine()
    {
        Texture2D result = base.Combine();
        // Only the first combine makes a sprite (the old sprite's rect, a centred pivot); later
        // combines rewrite the same texture, so that sprite is kept.
        if (image.sprite.texture != result)
            image.sprite = Sprite.Create(result, image.sprite.rect, new Vector2(0.5f, 0.5f));

        return result;
    }
}
