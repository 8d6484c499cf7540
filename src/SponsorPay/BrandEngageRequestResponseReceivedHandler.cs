/*
 * Callback told whether a brand-engage request found any offers.
 */
namespace SponsorPay {
  public delegate void BrandEngageRequestResponseReceivedHandler (bool offersAvailable);
}
