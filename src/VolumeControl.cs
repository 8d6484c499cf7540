/// <summary>
/// Serializable pair of narration and music volume levels, each starting at 1.
/// </summary>
[System.Serializable]
public class VolumeControl
{	
	public float narrationVolume = 1;
	public float musicVolume = 1;
}
