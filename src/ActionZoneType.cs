using UnityEngine;

/// <summary>
/// Zones action.
/// Contains all possible actions when the finger is touching the puppet
/// </summary>
public enum ActionZoneType
{
    LEFT = 0,
    RIGTH = 1,
    UP = 2,
    DOWN = 3
}
