/*
 * Drives the store popup flow through GUIControl popup states and the PaymentsManager singleton.
 * ShowPopUpStore cuts the product list to at most four and opens the popup variant sized to that
 * count, or the error popup. Purchase and RestorePurchase subscribe to the matching success and
 * failure events right before starting the store call. Whichever handler fires first removes both,
 * raises OnPurchseFinished or OnRestoreFinished, and opens the info popup with a localized result
 * id. The failure paths also play an error sound through the current scene.
 */
using UnityEngine;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class PaymentPopUpManager : MonoBehaviour {

    private const string PURCHASE_ERROR_AUDIO_ID = "Purchase_Error";
    /// <summary>
    /// Caps how many products the store shows; this also keeps the count in the switch below within
    /// 0 to 4.
    /// </summary>
    private const int MAX_BUTTONS_FOR_STORE = 4;

    /// <summary>
    /// The trimmed list the popup buttons read through GetCurrentProductList. A purchase result
    /// resets it to null; a restore result leaves it untouched.
    /// </summary>
    private List<PaymentInfo> currentProductList;

    public delegate void OnPurchseFinishedDelegate();
    public event OnPurchseFinishedDelegate OnPurchseFinished;

    public delegate void OnRestoreFinishedDelegate();
    public event OnRestoreFinishedDelegate OnRestoreFinished;

    /// <summary>
    /// Removes all four handlers in case this object is destroyed while a purchase or restore is
    /// still pending. The exists guard keeps teardown from going through Instance when the
    /// singleton is not there.
    /// </summary>
    void OnDestroy()
    {
        if (com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.exists)
        {
            com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= ShowPopUpPurchaseOk;
            com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= ShowPopUpPurchaseError;
            com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= ShowPopUpRestoreCompleted;
            com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= ShowPopUpRestoreError;
        }
    }

    public void ShowPopUpStore(List<PaymentInfo> productList)
    {
        // A null list is handled like a store failure (error sound and shop error popup), not like
        // an empty store.
        if (productList == null)
        {
            ShowPopUpError();
            return;
        }

        // Example: with 6 products, Min(6,4)=4, so the first four are kept and POPUP_PURCHASE_X4
        // opens; with 2 products both are kept and X2 opens. GetRange returns a new list, so later
        // edits to productList do not reach currentProductList.
        int productMaxCount = Mathf.Min(productList.Count, MAX_BUTTONS_FOR_STORE);//no more than 4 buttons
        currentProductList = productList.GetRange(0, productMaxCount);

        switch (currentProductList.Count)
        {
            case 0:
                Debug.LogWarning("STORE ERROR. Product list empty when pop up showing.");
                ShowPopUpError();
                break;
            case 1:
                SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_PURCHASE_X1);
                break;
            case 2:
                SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_PURCHASE_X2);
                break;
            case 3:
                SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_PURCHASE_X3);
                break;
            case 4:
                SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_PURCHASE_X4);
                break;
        }
    }

    /// <summary>
    /// The info message id is stored in PopupIntermediateData before entering POPUP_INFO; every
    /// info popup in this class uses that order.
    /// </summary>
    public void ShowPopUpError()
    {
        PlayAudioError();
        PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.SHOP_ERROR);
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_INFO);
    }

    /// <summary>
    /// Subscribing before PurchaseProduct means a result raised during that call is still caught.
    /// Handlers are added on each call and removed once per result, so each purchase is expected to
    /// produce exactly one success or failure event.
    /// </summary>
    public void Purchase(string id)
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted += ShowPopUpPurchaseOk;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed += ShowPopUpPurchaseError;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.PurchaseProduct(id);
    }

    /// <summary>
    /// Same pattern as Purchase: both restore handlers are attached before the store restore
    /// starts, and each removes both when it runs.
    /// </summary>
    public void RestorePurchase()
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += ShowPopUpRestoreCompleted;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed += ShowPopUpRestoreError;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.RestorePurchases();
    }

    public List<PaymentInfo> GetCurrentProductList()
    {
        return currentProductList;
    }

    /// <summary>
    /// Removing both handlers keeps later, unrelated transactions from reopening this popup.
    /// OnPurchseFinished listeners run before the product list is cleared and the info popup opens.
    /// </summary>
    private void ShowPopUpPurchaseOk()
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= ShowPopUpPurchaseOk;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= ShowPopUpPurchaseError;
        if (OnPurchseFinished != null)
        {
            OnPurchseFinished();
        }
        currentProductList = null;
        PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.PURCHASE_OK);
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_INFO);
    }

    /// <summary>
    /// Same teardown as the success path, plus a warning log and the error sound before the
    /// purchase error popup.
    /// </summary>
    private void ShowPopUpPurchaseError()
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted -= ShowPopUpPurchaseOk;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed -= ShowPopUpPurchaseError;
        Debug.LogWarning("STORE ERROR. Purchase error from iOS/Android store.");
        if (OnPurchseFinished != null)
        {
            OnPurchseFinished();
        }
        currentProductList = null;
        PlayAudioError();
        PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.PURCHASE_ERROR);
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_INFO);
    }

    /// <summary>
    /// Only the first restore-completed event after RestorePurchase reaches this handler, because
    /// it unsubscribes itself. The productId is not used, and the popup shows only a generic
    /// success.
    /// </summary>
    private void ShowPopUpRestoreCompleted(string productId)
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= ShowPopUpRestoreCompleted;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= ShowPopUpRestoreError;
        if (OnRestoreFinished != null)
        {
            OnRestoreFinished();
        }
        PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.RESTORE_OK);
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_INFO);
    }

    /// <summary>
    /// The error text is not shown; the user gets the generic restore error popup plus the sound.
    /// </summary>
    private void ShowPopUpRestoreError(string error)
    {
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= ShowPopUpRestoreCompleted;
        com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= ShowPopUpRestoreError;
        Debug.LogWarning("STORE ERROR. Restore error from iOS/Android store. Possibly timeout");
        if (OnRestoreFinished != null)
        {
            OnRestoreFinished();
        }
        PlayAudioError();
        PopupIntermediateData.setIdPopUpInfo(InfoLocalizationDefs.RESTORE_ERROR);
        SingletonGameObject<GUIControl>.Instance.PopupManagerGoToState(PopUpsDefinitions.POPUP_INFO);
    }

    /// <summary>
    /// When the current scene is null the sound is skipped, so the error popup still appears.
    /// </summary>
    private void PlayAudioError()
    {
        MKBScene scene = (MKBScene)SingletonGameObject<GameManager>.Instance.currentScene;
        if (scene != null)
        {//play sound error when it can be loaded. No blocking popup in case of unhandled issues
            scene.PlayAudio(PURCHASE_ERROR_AUDIO_ID);
        }
    }
}
