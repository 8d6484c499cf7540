/*
 * Callback that receives a native exception's message as a string.
 */
namespace SponsorPay {
    public delegate void NativeExceptionHandler (string message);
}
