/*
 * Mirrors purchase state in toggles: each child item's toggle shows whether its paymentId is
 * purchased, and removeAdsToggle shows whether ads are. RestorePayments subscribes to the
 * PaymentsManager singleton's restore events before starting the restore. Whichever callback comes
 * first unsubscribes both handlers and refreshes the toggles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;

public class PaymentTestController : MonoBehaviour {
	public Toggle removeAdsToggle;

	private PaymentTestItemController[] paymentsItems;

	public float timeToCheckRestoration = 2.0f;

	// Use this for initialization
	void Awake(){
		this.paymentsItems = this.GetComponentsInChildren<PaymentTestItemController>();
	}

	void Start () {
		this.CheckPayments();
	}

	public void CheckPayments(){
		for(int i = 0; i < paymentsItems.Length; i++){
			PaymentTestItemController itemController = paymentsItems[i];
			if(SingletonGameObject<PaymentsManager>.Instance.IsPaymentPurchased(itemController.paymentId)){
				itemController.toggle.isOn = true;
			}else{
				itemController.toggle.isOn = false;
			}
		}

		if(SingletonGameObject<PaymentsManager>.Instance.AreAdsPurchased()){
			removeAdsToggle.isOn = true;
		}else{
			removeAdsToggle.isOn = false;
		}
	}

	public void RestorePayments(){
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted += OnRestoreProductCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed += OnRestoreFailed;
		SingletonGameObject<PaymentsManager>.Instance.RestorePurchases();
	}

	/// <summary>
	/// Deletes every PlayerPrefs key for the app, not only payment ones, then refreshes the
	/// toggles.
	/// </summary>
	public void CleanPayments(){
		PlayerPrefs.DeleteAll();
		this.CheckPayments();
	}

	private void OnRestoreProductCompleted(string productId){
		Debug.Log("First product restoration DONE");
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= OnRestoreProductCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= OnRestoreFailed;
		// Only this first restored product is handled here; the refresh waits
		// timeToCheckRestoration seconds, 2 by default.
		StartCoroutine(_CheckRestoration(this.timeToCheckRestoration));
	}

	private void OnRestoreFailed(string error){
		Debug.Log("Resore FAILED: " + error);
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreProductCompleted -= OnRestoreProductCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnRestoreFailed -= OnRestoreFailed;
		this.CheckPayments();
	}

	private IEnumerator _CheckRestoration(float delay){
		yield return new WaitForSeconds(delay);
		
		this.CheckPayments();
	}
}
