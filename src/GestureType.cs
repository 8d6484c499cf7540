/// <summary>
/// Gesture kinds use distinct powers of two, so they combine bitwise without overlap.
/// </summary>
public enum GestureType
{
    Swipe = 1,
    DoubleSwipe = 2,
    TrippleSwipe = 4,
    Pinch = 8,
    Tap = 16
}
