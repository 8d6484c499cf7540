/// <summary>
/// Holds the string ids of audio events, an enum of audio groups, and key names for master mute,
/// volume and pitch settings.
/// </summary>
public static class AudioIdsConst 
{
    /// <summary>
    /// These are compile-time constants, so their text is copied into calling code and a changed
    /// value needs callers in other assemblies rebuilt.
    /// </summary>
    public const string ON_TASK_DONE = "OnTaskDone";
    public const string ON_TOOLS_SCENE_INIT = "Scene_Init";
    public const string ON_TOOLS_SCENE_GENERIC = "Scene_Generic";
    public const string ON_VOICE_KNIT_GENERIC = "Voice_Knit_Generic";
    public const string ON_VOICE_KNIT_INIT = "Voice_Knit_Init";
    public const string ON_VOICE_KNIT_FABRIC = "Voice_Knit_SelectFabric";
    public const string ON_VOICE_KNIT_PATTERN = "Voice_Knit_SelectPattern";
    public const string ON_VOICE_KNIT_KNIT_ACTION = "Voice_Knit_Knit";
    public const string ON_VOICE_DECORATION_GENERIC = "Voice_Decoration_Generic";
    public const string ON_VOICE_DECORATION_INIT = "Voice_Decoration_Init";
    public const string ON_SFX_KNIT_KNIT_ACTION = "SFX_Knit_Knit";
    public const string ON_DECORATION_DECORATION_ACTION = "Drop_Decorative_item";
    public const string ON_PUPPET_ZONE_CLEAR = "OnPuppetZoneClear";
}

[System.Serializable]
public enum AudioGroupDefs
{
    /// <summary>
    /// Values start at 1, so a default (zero) AudioGroupDefs matches no named member.
    /// </summary>
    SFX = 1,
    AUX = 2,
}

public static class AudioManagerDefs 
{
    /// <summary>
    /// A stored setting is found only under the exact same key text, so renaming a key makes
    /// previously saved values unreachable.
    /// </summary>
    public const string AUDIO_MUTE_PLAYERPREF = "MASTERMUTE";
    public const string AUDIO_VOLUME_PLAYERPREF = "MASTERVOLUME";
    public const string AUDIO_PITCH_PLAYERPREF = "MASTERPITCH";
}
