using UnityEngine;

/// <summary>
/// A sound event asset (MadagascarConfig.narrationsTest); no code reads its content.
/// </summary>
public class SoundEventDefinition : ScriptableObject
{
}
