/*
 * A scene whose Init only writes an orange log line.
 */
using com.RALVETO.Debug;

public class PopUpBuilder : Scene
{
	public override void Init()
	{
		Console.Log("PopUpBuilder", COLOR.ORANGE);
	}
}
