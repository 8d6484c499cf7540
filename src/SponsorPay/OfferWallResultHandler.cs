/*
 * Callback that receives an offer wall result as a message string.
 */
namespace SponsorPay {
  public delegate void OfferWallResultHandler (string message);
}
