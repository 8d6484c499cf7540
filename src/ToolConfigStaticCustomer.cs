/*
 * Customer tool config with an alternative sprite field.
 */
using UnityEngine;

public class ToolConfigStaticCustomer : ToolConfigStatic
{
	public Sprite alternataveImage;
}
