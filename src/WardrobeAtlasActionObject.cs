/*
 * An ActionObject subclass that adds only a public spriteRoot string.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WardrobeAtlasActionObject : ActionObject {
	public string spriteRoot;
}
