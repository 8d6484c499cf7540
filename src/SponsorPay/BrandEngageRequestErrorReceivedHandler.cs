/*
 * Callback that receives the error message from a brand-engage request.
 */
namespace SponsorPay {
  public delegate void BrandEngageRequestErrorReceivedHandler (string message);
}
