/*
 * Holds tunable values in one serialized object: text typing and narration timings in seconds, a
 * narration text size multiplier, a cooldown between states, volume settings and a test narration
 * sound.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class MadagascarConfig : GameManagerObject
{

    public int intExample;
    public string stringExample;
    public Vector2 vector2Example;
    public float charTypeSpeed = 0.015f;
    public float secondsBetweenCharText = 0.015f;
    public float secondsBetweenTextIntroAndNarration = 0.5f;
    public float secondsBetweenNarrationItems = 0.3f;
    public float narrationTextSizeMulti= 1.0f;
    public float cooldownTimeBetweenStates = 1.0f;
    public VolumeControl volumeData = new VolumeControl();

    public SoundEventDefinition narrationsTest;

}
