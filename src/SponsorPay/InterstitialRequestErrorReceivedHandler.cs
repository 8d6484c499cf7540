/*
 * Callback that receives the error message text from an interstitial request.
 */
namespace SponsorPay {
  public delegate void InterstitialRequestErrorReceivedHandler (string message);
}
