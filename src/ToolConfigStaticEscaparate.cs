/*
 * Extends the static tool configuration with a light sprite.
 */
using UnityEngine;

public class ToolConfigStaticEscaparate : ToolConfigStatic
{
	public Sprite light;
}
