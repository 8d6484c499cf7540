/*
 * Drives a store pop-up: on Start it takes the PaymentPopUpManager from the PaymentsManager
 * singleton, gathers its child buttons and assigns one product to each by position. If the product
 * list is missing or its size differs from the button count, the pop-up closes itself through
 * GUIControl. Purchase and RestorePurchase forward to the manager and hide the loading object when
 * OnPurchseFinished fires.
 */
using UnityEngine;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework.Base;

public class PaymentsPopUpController : MonoBehaviour {

  public GameObject loading;
  public PaymentPopUpButton[] buttons;
  public PaymentPopUpRestoreButton restoreButton;

  PaymentPopUpManager popupManager;

  void Start() {
    popupManager = SingletonGameObject<PaymentsManager>.Instance.paymentPopUpManager;
    // Overwrites any buttons assigned in the inspector with the children found at runtime.
    buttons = GetComponentsInChildren<PaymentPopUpButton>();
    restoreButton = GetComponentInChildren<PaymentPopUpRestoreButton>();
    ConfigurePopUp();
  }

  void OnDestroy() {
    Resources.UnloadUnusedAssets();
    if (popupManager != null) {
      popupManager.OnPurchseFinished -= DeactivateLoading;
    }
  }
  ///PUBLIC
  public void Purchase(string id) {
    if (popupManager == null || string.IsNullOrEmpty(id)) {
      return;
    }
    if (loading != null) {
      loading.SetActive(true);
    }
    // Removed first so repeated calls keep one handler; OnDestroy removes it.
    popupManager.OnPurchseFinished -= DeactivateLoading;
    popupManager.OnPurchseFinished += DeactivateLoading;
    popupManager.Purchase(id);
  }

  public void RestorePurchase() {
    if (popupManager == null) {
      return;
    }
    // Unlike Purchase this does not show the loading object, but the finish event still hides it.
    popupManager.OnPurchseFinished -= DeactivateLoading;
    popupManager.OnPurchseFinished += DeactivateLoading;
    popupManager.RestorePurchase();
  }

  public void CloseStore() {
    SingletonGameObject<GUIControl>.Instance.PopupManagerCloseCurrentPopup();
  }
  ///PUBLIC

  void ConfigurePopUp() {
    if (popupManager == null || buttons == null) {
      return;
    }
    List<PaymentInfo> currentProductList = popupManager.GetCurrentProductList();
    // For example, three products with two buttons closes the store, since buttons are paired with
    // products by index.
    if (currentProductList == null || currentProductList.Count != buttons.Length) {
      CloseStore();
      return;
    }
    ConfigurePopUpButtons(currentProductList);
    ConfigureRestoreButton();
    if (loading != null) {
      loading.SetActive(false);
    }
  }

  void DeactivateLoading() {
    if (loading != null) {
      loading.SetActive(false);
    }
  }

  void ConfigurePopUpButtons(List<PaymentInfo> currentProductList) {
    if (currentProductList == null) {
      return;
    }
    // Safe to index buttons here only because the caller checked that the two counts are equal.
    for(int i = 0; i < currentProductList.Count; i++) {
      buttons[i].ConfigurePopUpButton(currentProductList[i]);
    }
  }

  void ConfigureRestoreButton() {
    if (restoreButton == null) {
      return;
    }
    // The restore button is always hidden once the pop-up is configured.
    restoreButton.gameObject.SetActive(false);
  }

}
