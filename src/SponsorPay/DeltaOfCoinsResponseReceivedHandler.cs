/*
 * Callback that receives a coin delta as a double along with its transaction id.
 */
namespace SponsorPay {
  public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, string transactionId);
}
