/// <summary>
/// Pattern tool configuration that adds a block size, one by default.
/// </summary>
[System.Serializable]
public class CrossStitchPatternToolConfig : FilePathToolConfigStatic {
	public int blockSize = 1;
}
