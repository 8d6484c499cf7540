/*
 * Inspector debug helper that copies PaymentsManager's configuration dictionaries and query
 * results into serializable arrays and fields so they can be looked at in the editor. Nothing
 * updates on its own: each Get method reads from paymentsManager when called and overwrites only
 * its own field. The id fields paymentId, testABConfigId and sceneId are the inputs for the
 * matching queries. PopUpPaymentsConfigDebug and ProductDebug are flat serializable copies of data
 * that is otherwise held in dictionaries or product objects.
 */
using UnityEngine;

[System.Serializable]
public class PopUpPaymentsConfigDebug {

  public string popUpId;

  public string[] paymentsIds;
}

[System.Serializable]
public class ProductDebug {

  public string productId;
  public string title;
  public string price;
  public string description;
  public string currencyCode;
  public string formattedPrice;

  /// <summary>
  /// With a null product every field stays null.
  /// </summary>
  public ProductDebug(IAPProduct iapProduct) {
    if (iapProduct != null) {
      productId = iapProduct.productId;
      title = iapProduct.title;
      price = iapProduct.price;
      description = iapProduct.description;
      currencyCode = iapProduct.currencyCode;
      formattedPrice = iapProduct.formattedPrice;
    }
  }
}

public class PaymentsManagerDebug : MonoBehaviour {

  [RedNull]
  public PaymentsManager paymentsManager;
  /// <summary>
  /// Input for GetAllChildPayments and GetAllParentPayments.
  /// </summary>
  public string paymentId;

  /// <summary>
  /// Input for GetTestABConfig.
  /// </summary>
  public string testABConfigId;

  /// <summary>
  /// Input for GetSceneBehaviour.
  /// </summary>
  public string sceneId;

  public PaymentConfigItem[] paymentsDictDebug;

  public PaymentHierarchyItem[] hierarchyDictDebug;

  public PopUpPaymentsConfigDebug[] popUpPaymentsConfigDictDebug;

  public string[] allChildPaymentsFromPaymentId;

  public string[] allParentsPaymentsFromPaymentId;

  public ABTestConfigItem abTestConfigItem;

  public SceneBehaviourLockConfig sceneBehaviour;

  /// <summary>
  /// Falls back to a PaymentsManager on the same object; if none is found, every Get method returns
  /// without changing anything.
  /// </summary>
  void Start() {
    if (paymentsManager == null) {
      paymentsManager = GetComponent<PaymentsManager>();
    }
  }

  public void GetPayments() {
    if (paymentsManager == null) {
      return;
    }
    var dict = paymentsManager.GetPaymentsConfigDict();
    if (dict != null) {
      // The array is sized from the key count and filled in the dictionary's enumeration order; a
      // null dictionary leaves the previous array in place.
      paymentsDictDebug = new PaymentConfigItem[dict.Keys.Count];
      int index = 0;
      foreach(var key in dict.Keys) {
        paymentsDictDebug[index] = dict[key];
        index = index+1;
      }
    }
  }

  public void GetHierarchy() {
    if (paymentsManager == null) {
      return;
    }
    var dict = paymentsManager.GetPaymentsHierarchyDict();
    if (dict != null) {
      hierarchyDictDebug = new PaymentHierarchyItem[dict.Keys.Count];
      int index = 0;
      foreach(var key in dict.Keys) {
        hierarchyDictDebug[index] = dict[key];
        index = index+1;
      }
    }
  }

  public void GetPopUpsPaymentConfig() {
    if (paymentsManager == null) {
      return;
    }
    var dict = paymentsManager.GetPopUpPaymentsConfigDict();
    if (dict != null) {
      // Each dictionary entry maps a pop-up id to its payment id array and becomes one
      // PopUpPaymentsConfigDebug; the arrays are shared, not copied.
      popUpPaymentsConfigDictDebug = new PopUpPaymentsConfigDebug[dict.Keys.Count];
      int index = 0;
      foreach(var key in dict.Keys) {
        var dictItem = new PopUpPaymentsConfigDebug();
        popUpPaymentsConfigDictDebug[index] = dictItem;
        dictItem.popUpId = key;
        dictItem.paymentsIds = dict[key];
        index = index+1;
      }
    }
  }

  public void GetAllChildPayments() {
    if (paymentsManager == null) {
      return;
    }
    allChildPaymentsFromPaymentId = paymentsManager.GetAllChildPaymentIds(paymentId);
  }

  public void GetAllParentPayments() {
    if (paymentsManager == null) {
      return;
    }
    allParentsPaymentsFromPaymentId = paymentsManager.GetAllParentsPaymentIds(paymentId);
  }

  public void GetTestABConfig() {
    if (paymentsManager == null) {
      return;
    }
    abTestConfigItem = paymentsManager.GetABTestConfig(testABConfigId);
  }

  public void GetSceneBehaviour() {
    if (paymentsManager == null) {
      return;
    }
    sceneBehaviour = paymentsManager.GetSceneBehaviourAfterExpireConfig(sceneId);
  }
}
