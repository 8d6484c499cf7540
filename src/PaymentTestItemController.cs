/*
 * Test list item that buys a single product id through the payments manager and displays that id
 * as its label. DoPayment subscribes to the manager's completed and failed events just before the
 * purchase. Whichever outcome arrives removes both handlers and asks the parent test controller to
 * recheck payments.
 */
using UnityEngine;
using MKB.GoogleAnalytics;
using com.CYNORIX.GameManagerFramework.Base;
using CYNORIX.Miscellaneous;
using UnityEngine.UI;

public class PaymentTestItemController : MonoBehaviour {

	public PaymentTestController paymentController;
	public string paymentId;
	public Toggle toggle;
	public Text text;


	// Use this for initialization
	void Awake () {


		if (toggle == null) {
				// Falls back to the first Toggle and Text found in children. A Text must be found,
				// because it is written right after.
				toggle = GetComponentInChildren<Toggle> ();
		}

		if (text == null) {
				text = GetComponentInChildren<Text> ();
		}
		text.text = paymentId;

	}

	public void DoPayment()
	{
		// An already purchased product starts neither a purchase nor a subscription.
		if (SingletonGameObject<PaymentsManager>.Instance.IsPaymentPurchased (paymentId))
			return;

		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted		+= OnTransactionCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed			+= OnTransactionFailed;


		SingletonGameObject<PaymentsManager>.Instance.PurchaseProduct (paymentId);

	}

	void OnTransactionCompleted()
	{
		Debug.Log ("Payment DONE: " + paymentId);
		// Both handlers are removed together, so a single outcome ends the subscription and a
		// later purchase will not call this item again.
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted 	-= OnTransactionCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed 		-= OnTransactionFailed;


		paymentController.CheckPayments ();
	}

	void OnTransactionFailed()
	{
		Debug.Log ("Payment FAILED: " + paymentId);
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionCompleted 	-= OnTransactionCompleted;
		SingletonGameObject<PaymentsManager>.Instance.OnTransactionFailed 		-= OnTransactionFailed;

		paymentController.CheckPayments ();
	}
}
