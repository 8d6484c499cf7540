/// <summary>
/// Help defs.
/// Definitions of status for the puppet assistant 
/// </summary>
public enum HelpStatus
{
    INIT,
    PLAY,
    STOP
}
