/*
 * Disables this object's shop button once the payments singleton reports that every payment is
 * purchased. Start subscribes to the singleton's transaction-completed and restore-completed
 * events, then checks at once. Each event runs the same check again. OnDestroy removes both
 * handlers, but only while the singleton still exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisabledShopButton : MonoBehaviour
{
    public delegate void OnUpdatePurchaseDelegate();
    public event OnUpdatePurchaseDelegate OnUpdatePurchase;

    // Use this for initialization
    void Start () {
        Configure();
    }

    protected void OnDestroy()
    {
        // Checking exists first keeps teardown from going through Instance when the payments
        // singleton is not there.
        if (com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.exists)
        {
            com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= OnPurchase;
            com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= HandleRestoreProductCompleted;
        }
    }

    private void Configure()
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted += OnPurchase;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += HandleRestoreProductCompleted;

        CheckPaymentStatus();
    }

    protected virtual void OnPurchase()
    {
        CheckPaymentStatus();
    }

    /// <summary>
    /// The restored productId is not used; any restored product triggers the full all-purchased
    /// check.
    /// </summary>
    protected virtual void HandleRestoreProductCompleted(string productId)
    {
        CheckPaymentStatus();
    }

    /// <summary>
    /// This check only ever turns interactable off, never back on, so once all payments are owned
    /// the button stays disabled. It expects a ButtonAudioBase component on the same GameObject.
    /// </summary>
    private void CheckPaymentStatus()
    {
        if (com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.AreAllPaymentsPurchased())
        {
            this.GetComponent<ButtonAudioBase>().interactable = false;
        }
    }
}
