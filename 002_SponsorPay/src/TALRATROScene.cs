/// <summary>
/// The scene variant of the dress-up and knit scenes.
/// </summary>
public class TALRATROScene : MKBScene
{
}
