/*
 * Callback that is handed a SuccessfulCurrencyResponse object.
 */
namespace SponsorPay {
  public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
}
