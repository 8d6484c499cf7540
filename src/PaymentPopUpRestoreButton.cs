/*
 * Runs the restore-purchases button in the store popup. ConfigurePopUpButton locks the button and
 * loads the image whose path PaymentsManager builds from the fixed name in RESTORE_IMAGE_NAME. The
 * load callback sets the sprite, removes the spinner and unlocks the button. Restore forwards to
 * the parent popup controller, and OnDestroy releases the sprite and the loaded texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaymentPopUpRestoreButton : MonoBehaviour {

    public const string RESTORE_IMAGE_NAME = "restore";

    [RedNull]
    public PaymentsPopUpController paymentsPopUpController;
    [RedNull]
    public GameObject spin;
    public Image image;
    public Button button;
    private Texture2D generatedTexture;

    /// <summary>
    /// References left empty in the inspector are looked up on the parents (the controller) or on
    /// this object.
    /// </summary>
    private void Awake()
    {
        if (this.paymentsPopUpController == null)
            this.paymentsPopUpController = this.GetComponentInParent<PaymentsPopUpController>();

        if (this.image == null)
            this.image = this.GetComponent<Image>();

        if (this.button == null)
            this.button = this.GetComponent<Button>();
    }

    private void OnDestroy()
    {
        CleanImagesMemory();
    }

    /// <summary>
    /// The button stays locked until the image arrives, so a restore cannot start before the button
    /// is visible.
    /// </summary>
    public void ConfigurePopUpButton()
    {
        if (this.button != null)
        {
            this.button.interactable = false;
        }
        string imagePath = com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.GetImagePathForPayment(RESTORE_IMAGE_NAME);
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<RemoteTextureManager>.Instance.GetTexture(imagePath, OnPopUpImageLoadingFinished);
    }

    public void Restore()
    {
        if (this.paymentsPopUpController != null)
        {
            paymentsPopUpController.RestorePurchase();
        }
    }

    private void OnPopUpImageLoadingFinished(Texture2D texture, bool isError)
    {
        // Kept even on error, so CleanImagesMemory can destroy whatever texture was delivered.
        generatedTexture = texture;

        // On a failed or empty load the button stays non-interactable and the spinner stays
        // visible.
        if (!isError && texture != null)
        {
            if (this.spin != null)
            {
                Destroy(this.spin);
            }

            if (this.image != null)
            {
                // The sprite spans the full texture with a centred pivot, the same as the product
                // buttons.
                this.image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                this.image.enabled = true;
            }

            if (this.button != null)
            {
                this.button.interactable = true;
            }

            texture = null;
        }
    }

    /// <summary>
    /// The Image's references are cleared before the texture is destroyed, so it does not keep a
    /// sprite built on a destroyed texture.
    /// </summary>
    private void CleanImagesMemory()
    {
        if (this.image != null)
        {
            this.image.sprite = null;
            this.image.material = null;
            this.image.overrideSprite = null;
        }

        if (generatedTexture != null)
        {
            Destroy(generatedTexture);
        }
    }
}
