/*
 * Image encoding choices, with PNG as the zero default and JPG as one.
 */
using UnityEngine;


public enum TextureEncoding
{
	PNG,
	JPG

}
