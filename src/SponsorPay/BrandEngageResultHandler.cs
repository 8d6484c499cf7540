/*
 * Callback that receives a brand-engage result as a message string.
 */
namespace SponsorPay {
  public delegate void BrandEngageResultHandler (string message);
}
