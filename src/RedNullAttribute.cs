/*
 * Marker attribute with no members, placed on the needle placeholder field.
 */
using UnityEngine;

public class RedNullAttribute : PropertyAttribute
{
	
}
