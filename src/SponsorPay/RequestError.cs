namespace SponsorPay {
  /// <summary>
  /// Errors felt during the currency query
  /// </summary>
  public delegate void ErrorHandler(RequestError error);
}
