/// <summary>
/// Holds fixed string identifiers that name audio groups, as static readonly fields usable without
/// an instance.
/// </summary>
public static class AudioGroupConst
{
	public static readonly string AUDIOGROUP_BACKGROUND         = "Background";
	public static readonly string AUDIOGROUP_VOICES             = "Voices";
	public static readonly string AUDIOGROUP_ESCAPARATE_LAYERED         = "AudioLayered";
    public static readonly string AUDIOGROUP_CUSTOMERS_LAYERED = "AudioLayered";
}
