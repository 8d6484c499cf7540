/// <summary>
/// The dress-up scene's base: an MKBScene under the name DressUpScene derives from.
/// </summary>
public class TALRATROScene : MKBScene
{
}
