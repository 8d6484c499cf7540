/*
 * Clears every PlayerPrefs key, not only payment data.
 */
using UnityEngine;

public class ResetPaymentsTest : MonoBehaviour
{

	public void ResetPayments()
	{
		PlayerPrefs.DeleteAll ();
	}
}
