/// <summary>
/// A PlayAudioId meant to be driven by an Animator event (the inherited PlayAudioFromAnim) or a
/// ButtonSound click.
/// </summary>
public class PlayAudioFromAnim : PlayAudioId
{
}
