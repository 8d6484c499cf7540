/*
 * Shows one product button in the purchase popup, along with the PaymentInfo record (id, image
 * path, price) it displays. ConfigurePopUpButton stores the info, hides the price, locks the
 * button and asks RemoteTextureManager for the image. The load callback builds a sprite from the
 * texture, removes the spinner, unlocks the button, plays the show animation and reveals the
 * price. Purchase forwards the stored id to the parent popup controller, and OnDestroy releases
 * the sprite references and the loaded texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaymentInfo
{
    public string id;
    public string imagePath;
    public string price;
}
public class PaymentPopUpButton : MonoBehaviour {

    [RedNull]
    public PaymentsPopUpController paymentsPopUpController;
    [RedNull]
    public GameObject spin;
    public string doInAnimationStateName = "TurnOn";

    public Animator anim;
    public Text priceText;
    public Image image;
    public Button button;
    private PaymentInfo currentPaymentInfo;
    private Texture2D generatedTexture;

    /// <summary>
    /// References left empty in the inspector are looked up on this object, on its parents (the
    /// controller) or on its children (the price text).
    /// </summary>
    private void Awake()
    {
        if (this.paymentsPopUpController == null)
            this.paymentsPopUpController = this.GetComponentInParent<PaymentsPopUpController>();

        if (this.image == null)
            this.image = this.GetComponent<Image>();

        if (this.button == null)
            this.button = this.GetComponent<Button>();

        if (this.priceText == null)
            this.priceText = this.GetComponentInChildren<Text>();
    }

    public void OnDestroy()
    {
        CleanImagesMemory();
    }

    public void ConfigurePopUpButton(PaymentInfo paymentInfo)
    {
        // Info with no image path or no price is ignored, and the button keeps its current state.
        // The id is only checked later, in Purchase.
        if (paymentInfo == null || string.IsNullOrEmpty(paymentInfo.imagePath) || string.IsNullOrEmpty(paymentInfo.price))
        {
            return;
        }

        // Stored before the asynchronous image request so that both the callback and Purchase can
        // read it; a later call replaces it.
        this.currentPaymentInfo = paymentInfo;

        if (this.priceText != null)
        {
            this.priceText.enabled = false;
        }
        if (this.button != null)
        {
            this.button.interactable = false;
        }

        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<RemoteTextureManager>.Instance.GetTexture(paymentInfo.imagePath, OnPopUpImageLoadingFinished);
    }

    public void Purchase()
    {
        if (this.paymentsPopUpController != null && this.currentPaymentInfo != null && !string.IsNullOrEmpty(this.currentPaymentInfo.id))
        {
            paymentsPopUpController.Purchase(this.currentPaymentInfo.id);
        }
    }

    private void OnPopUpImageLoadingFinished(Texture2D texture, bool isError)
    {
        // Kept even on error, so CleanImagesMemory can destroy whatever texture arrived.
        generatedTexture = texture;

        // The stored info is needed for the price text. On any failure the button stays
        // non-interactable and the spinner stays visible.
        if (!isError && texture != null && this.currentPaymentInfo != null)
        {
            if (this.spin != null)
            {
                Destroy(this.spin);
            }

            if (this.image != null)
            {
                // The rect covers the whole texture, so a 256x128 texture gives Rect(0,0,256,128);
                // the (0.5,0.5) pivot centres the sprite.
                this.image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                this.image.enabled = true;
            }

            if (this.button != null)
            {
                this.button.interactable = true;
            }

            if (this.anim != null && !string.IsNullOrEmpty(doInAnimationStateName))
            {
                this.anim.Play(doInAnimationStateName);
            }

            if (this.priceText != null)
            {
                this.priceText.text = this.currentPaymentInfo.price;
                this.priceText.enabled = true;
            }
            texture = null;
        }
    }

    /// <summary>
    /// The Image's references are cleared before the texture is destroyed, so the Image no longer
    /// points at a sprite built from it.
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
