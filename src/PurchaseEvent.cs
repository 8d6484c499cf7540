/*
 * The numbers differ from PurchaseDefs: AMIGURUMI is 1 here, but SCENE_AMIGURUMI is 4 there.
 */
using UnityEngine;

public enum PurchaseEvent
{
	NONE,
	AMIGURUMI,
	CUSTOMERS,
	CROSS_STITCH,
	ALL,
	DRESSUP_ALL,
	DRESSUP_CHARACTERS,
	DRESSUP_WARDROBES,
	SHOWCASE,
	SEWINGMACHINE,
	KNITTINGNEEDLES
}
