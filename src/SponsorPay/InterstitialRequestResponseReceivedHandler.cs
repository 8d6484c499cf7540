/*
 * Callback told whether an interstitial request found any offers.
 */
namespace SponsorPay {
  public delegate void InterstitialRequestResponseReceivedHandler (bool offersAvailable);
}
