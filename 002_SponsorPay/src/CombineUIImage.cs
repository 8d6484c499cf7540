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
        // Replaces the image sprite using the current sprite's rect with a centred pivot.
        image.sprite = Sprite.Create(result, image.sprite.rect, new Vector2(0.5f, 0.5f));

        return result;
    }
}
