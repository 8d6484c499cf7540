/// <summary>
/// Scroll axis choice, where HORIZONTAL is zero and VERTICAL is one.
/// </summary>
public enum ScrollDir
{
	HORIZONTAL,
	VERTICAL
}
