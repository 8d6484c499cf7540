/*
 * Log levels rise from Verbose at 0 to Off at 6.
 */
namespace SponsorPay {
  public enum SPLogLevel {
    Verbose = 0,
    Debug = 1,
    Info = 2,
    Warn = 3,
    Error = 4,
    Fatal = 5,
    Off = 6
  }
}
