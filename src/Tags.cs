/*
 * Static read-only string constants shared across the code.
 */
using UnityEngine;

public class Tags {
	public static readonly string ACTION_ZONE = "ActionZone";
	public static readonly string PHOTOSESSION_MANAGER = "PhotoSessionManager";
}
