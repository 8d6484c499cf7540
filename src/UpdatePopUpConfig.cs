/*
 * Pop-up content carrying the single texture an update pop-up displays.
 */
using UnityEngine;

public class UpdatePopUpConfig : PopUpConfig
{
    public Texture2D texture;

    public UpdatePopUpConfig(Texture2D image)
    {
        this.texture = image;
    }
}
