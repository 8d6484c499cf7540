/*
 * Callback that receives the reason text when an interstitial closes.
 */
namespace SponsorPay {
  public delegate void InterstitialStatusCloseHandler(string closeReason);
}
