/*
 * An ActionZone subclass that adds no members of its own.
 */
using UnityEngine;

public class WardrobeAtlasActionZone : ActionZone {

}
