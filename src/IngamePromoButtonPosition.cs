/*
 * Two in-game promo button placements, with HOME as the zero default.
 */
using UnityEngine;

public enum IngamePromoButtonPosition
{
	HOME,
	ACTIVITY
}
