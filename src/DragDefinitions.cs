using UnityEngine;

/// <summary>
/// Contains the definitions of the differents types of movement directions authorized
/// </summary>
public static class DragDefinitions
{
    /// <summary>
    /// NONE is value 0, so it is the default of an unassigned field.
    /// </summary>
    public enum MovementDirection
    {
        NONE,
        HORIZONTAL,
        VERTICAL
    }
}
